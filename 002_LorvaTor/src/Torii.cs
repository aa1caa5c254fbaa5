/*
 * Tints a torii object by side: Red gets the red fill and outline, any other color the blue pair,
 * applied to every child renderer's material.
 */
using UnityEngine;

public class Torii : MonoBehaviour
{
    public EPlayerColor Color {get; private set;}
    public void SetToriiColor(EPlayerColor aColor)
    {
        Color = aColor;

        Color lColor;
        Color lOutlineColor;
        switch (aColor)
        {
            case EPlayerColor.Red:
            // Same values as Pawn's default palette, but fixed here rather than editable fields.
            lColor = new Color(0.87f, 0.063f, 0.059f);
            lOutlineColor = new Color(0.251f, 0, 0);
            break;
            case EPlayerColor.Blue:
            default:
            lColor = new Color(0.235f, 0.533f, 0.894f);
            lOutlineColor = new Color(0.047f, 0.122f, 0.212f);
            break;
        }
        Component[] lRenderers = gameObject.GetComponentsInChildren(typeof(Renderer));
        foreach (Renderer lRenderer in lRenderers)
        {
            var material = lRenderer.material;
            material.SetColor("_Color", lColor);
            material.SetColor("_OutlineColor", lOutlineColor);
        }
    }
}
