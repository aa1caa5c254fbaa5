/*
 * Display settings for one card colour: text, case and halo colours and a background sprite.
 */
using UnityEngine;

[System.Serializable]
public class CardColorInfo 
{
    public ECardColor ColorId;
    public Color TextColor;
    public Color CaseColor;
    public Color HaloColor;
    public Sprite Background;
}
