/*
 * A ScriptableObject asset holds the list that ties each screen value to its layer and prefab;
 * ScreenManager looks up entries here to instantiate screens and sort them into layers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTor.ScreenModule
{
  [Serializable]
  public class ScreenElement
  {
    public EScreen Screen;
    public EScreenLayer ScreenLayer;
    public GameObject ScreenObj;
  }

  public class ScreenMap : ScriptableObject
  {
    public List<ScreenElement> ScreenList;

    /// <summary>
    /// Searches the list in order and returns the first matching entry; it logs an error and
    /// returns null when the screen has no entry.
    /// </summary>
    public ScreenElement GetScreenElement(EScreen aScreen)
    {
      for (int i = 0; i < ScreenList.Count; i++)
      {
        ScreenElement elem = ScreenList[i];

        if (elem.Screen == aScreen)
        {
          return elem;
        }
      }

      Debug.LogError("Screen " + aScreen + "");

      return null;
    }
  }
}
