/*
 * Serializable table mapping EScene values to scene names, read by SceneManager through
 * GetSceneName.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTor.ScreenModule
{
    [System.Serializable]
    public class SceneElement
    {
        public EScene SceneType;
        public string SceneName = string.Empty;
    }

    public class SceneMap : ScriptableObject
    {
        public static string NoSceneSelectedSTR = "Select Scene";

        public List<SceneElement> SceneList = new List<SceneElement>();

        #region My Functions

        /// <summary>
        /// Linear search returning the first matching entry's name; an unmapped value logs an error
        /// and returns null.
        /// </summary>
        public string GetSceneName(EScene aSceneType)
        {
            for (int i = 0; i < SceneList.Count; i++)
            {
                SceneElement element = SceneList[i];
                if(element.SceneType != aSceneType)
                {
                    continue;
                }

                return element.SceneName;
            }

            Debug.LogError("Scene " + aSceneType + " does not exist.");
            return null;
        }

        #endregion
    }
}
