/*
 * Presents end-of-game text that starts hidden and non-interactive, then fades in after a delay,
 * and the back button does not close the screen.
 */
using LorvaTor.Audio;
using LorvaTor.Localization;
using LorvaTor.ScreenModule;
using TMPro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EndOfGameScreen : BaseScreen
{
    [Header("EndText")]
    public TextMeshProUGUI EndText;
    public CanvasGroup EndTextCanvasGroup;

    protected override void Awake()
    {
        EndTextCanvasGroup.alpha = 0.0f;
        EndTextCanvasGroup.blocksRaycasts = EndTextCanvasGroup.interactable = false;
    }

    public void ShowEndGameText(string aTextToDisplay, float aFadeInTime = 1.0f)
    {
        EndText.text = aTextToDisplay;

        // The fade starts after a fixed one-second delay and raises alpha from 0 to 1 over
        // aFadeInTime, while raycast blocking stays off.
        DOTween.Sequence().AppendInterval(1.0f).Append(DOTween.To(a => EndTextCanvasGroup.alpha = a, 0.0f, 1.0f, aFadeInTime));
    }

    public override bool OnBackButtonClick()
    {
        return false;
    }
}
