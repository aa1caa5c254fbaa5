/*
 * Shows a screen whose only adjustable content is a title string written straight into its label.
 */
using LorvaTor.Localization;
using LorvaTor.ScreenModule;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConstructionScreen : BaseScreen
{
    public TextMeshProUGUI TitleText;
   
    public void SetConstructionTitle(string aTitle)
    {
        TitleText.text = aTitle;
    }

}
