/*
 * A serializable column of grid cell images, indexed by row.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using I2.Loc;
using LorvaTor.Localization;

[System.Serializable]
public class HUD_GridElement
{
    public List<UnityEngine.UI.Image> RowGridElements = new List<Image>();
}
