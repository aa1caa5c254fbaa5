/*
 * Holds the dot and card-back sprites plus one display preset per card colour. GetColorInfo maps a
 * colour id to the Blue, Green or Red preset field.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ActionCardColors
{
    public List<CardColorInfo> CardColors = new List<CardColorInfo>();
    public Sprite DotSprite;
    public Sprite MiddleDotSprite;
    public Sprite BluePlayerCardBack;
    public Sprite RedPlayerCardBack;

    public CardColorInfo BlueCardColor = new CardColorInfo() { ColorId = ECardColor.Blue };
    public CardColorInfo GreenCardColor = new CardColorInfo() { ColorId = ECardColor.Green };
    public CardColorInfo RedCardColor = new CardColorInfo() { ColorId = ECardColor.Red };

    /// <summary>
    /// Returns null for any id other than Blue, Green or Red. The CardColors list is never read by
    /// this lookup.
    /// </summary>
    public CardColorInfo GetColorInfo(ECardColor aColorId)
    {
        switch (aColorId)
        {
            case ECardColor.Blue:
                return BlueCardColor;
            case ECardColor.Green:
                return GreenCardColor;
            case ECardColor.Red:
                return RedCardColor;
            default:
                break;
        }

        return null;
    }
}
