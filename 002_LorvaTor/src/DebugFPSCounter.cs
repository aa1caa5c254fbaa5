using TMPro;
using UnityEngine;

/// <summary>
/// Debug fps counter.
/// </summary>
public class DebugFPSCounter : MonoBehaviour
{
    [ SerializeField ]
    private TextMeshProUGUI FPSText;

    [ SerializeField ]
    private CanvasGroup CanvasGroup;

    /// <summary>
    /// Update fps text.
    /// </summary>
    private void Update()
    {
        // Real frame time, also while the game is paused by a zero time scale; it shows the rate of
        // the current frame only, so the text flickers.
        double lFPSValue = 1.0 / Time.unscaledDeltaTime;
        FPSText.text = lFPSValue.ToString( "0.00" ) + " FPS";
    }

    /// <summary>
    /// Is fps currently active
    /// </summary>
    public bool IsFPSActive()
    {
        // Visibility is read from interactable, which both toggle paths keep in step with alpha
        // and blocksRaycasts.
        return CanvasGroup.interactable;
    }

    /// <summary>
    /// Forces fps counter value set
    /// </summary>
    public void ForceFPSToggle( bool aValue )
    {
        CanvasGroup.interactable = CanvasGroup.blocksRaycasts = aValue;
        CanvasGroup.alpha = aValue ? 1.0f : 0.0f;
    }

    /// <summary>
    /// Toggles fps counter
    /// </summary>
    [ Debug(EDebugType.Toggle, EDebugCategory.MainMenu, "Toggle FPS Counter", "IsFPSActive") ]
    public void ToggleFPSCounter( bool aValue )
    {
        CanvasGroup.interactable = CanvasGroup.blocksRaycasts = aValue;
        CanvasGroup.alpha = aValue ? 1.0f : 0.0f;
    }
}
