/*
 * Loads and unloads scenes asynchronously by EScene value, turning each into a scene name through
 * the SceneMap given to Initialize. Initialize must therefore run first. LoadedScenes records
 * which scenes this class treats as loaded. Repeated additive loads, and unloads of scenes not in
 * that list, skip straight to the callback.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace LorvaTor.ScreenModule
{
    public class SceneManager : MonoSingleton<SceneManager>
    {
        private SceneMap SceneMap = null;
        /// <summary>
        /// Updated as soon as a load or unload starts, not when it finishes. A second request for
        /// the same scene during loading is therefore treated as done, and its callback runs at
        /// once.
        /// </summary>
        private List<EScene> LoadedScenes = new List<EScene>();

        #region My Functions

        public void Initialize(SceneMap aSceneMap)
        {
            SceneMap = aSceneMap;
            // Starts a fresh list; scenes loaded earlier are not unloaded.
            LoadedScenes = new List<EScene>();
        }

        public void LoadScene(EScene aSceneToLoad, LoadSceneMode aSceneLoadMode = LoadSceneMode.Additive, System.Action aCallback = null)
        {
            switch (aSceneLoadMode)
            {
                case LoadSceneMode.Single:
                    // A single-mode load replaces every open scene, so the list is reset to just
                    // the new one.
                    LoadedScenes.Clear();
                    LoadedScenes.Add(aSceneToLoad);
                    break;
                case LoadSceneMode.Additive:
                    if (LoadedScenes.Contains(aSceneToLoad))
                    {
                        if (aCallback != null)
                        {
                            aCallback();
                        }
                        return;
                    }

                    LoadedScenes.Add(aSceneToLoad);
                    break;
            }

            string sceneName = SceneMap.GetSceneName(aSceneToLoad);
            StartCoroutine(LoadSceneCoroutine(sceneName, aSceneLoadMode, aCallback));
        }

        private IEnumerator LoadSceneCoroutine(string aSceneToLoad, LoadSceneMode aSceneMode, System.Action aCallback = null)
        {
            // Waits for the async operation to complete before running the callback.
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(aSceneToLoad, aSceneMode);
            if(aCallback != null)
            {
                aCallback();
            }
        }

        public void UnloadScene(EScene aSceneToUnload, System.Action aCallback = null)
        {
            if (!LoadedScenes.Contains(aSceneToUnload))
            {
                if (aCallback != null)
                {
                    aCallback();
                }
                return;
            }

            string sceneName = SceneMap.GetSceneName(aSceneToUnload);
            LoadedScenes.Remove(aSceneToUnload);
            StartCoroutine(UnloadSceneCoroutine(sceneName, aCallback));
        }

        private IEnumerator UnloadSceneCoroutine(string aSceneName, System.Action aCallback = null)
        {
            yield return UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(aSceneName);
            // Waits one more end of frame after the unload before running the callback.
            yield return new WaitForEndOfFrame();
            if (aCallback != null)
            {
                aCallback();
            }
        }
        #endregion
    }
}
