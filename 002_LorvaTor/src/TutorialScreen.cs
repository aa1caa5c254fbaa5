/*
 * Tutorial overlay that places a text popup by anchors, fills it with localized text and a click
 * hint, and can show a blocker over the rest of the screen. Clicks on the blocker or the popup are
 * raised as events. When an event has no subscriber, the click instead flashes the hint with a
 * DOTween sequence. Showing a new popup, hiding, or restarting the flash first kills any running
 * sequence and restores the hint's default colour and style. HideScreen and ShowScreen switch
 * visibility and input through the CanvasGroup while the object stays active.
 */
using System;
using DG.Tweening;
using LorvaTor.Localization;
using LorvaTor.ScreenModule;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialScreen : BaseScreen
{
    [SerializeField] private RectTransform TextBoxContainerRectTransform;
    [SerializeField] private RectTransform TextBoxRectTransform;
    [SerializeField] private TextMeshProUGUI TextBoxText;
    [SerializeField] private TextMeshProUGUI TextBoxClickAnywhereText;
    [SerializeField] private GameObject Blocker;
    [SerializeField] private VerticalLayoutGroup TextPopupVerticalLayout;
    [SerializeField] private CanvasGroup ScreenCanvasGroup;

    /// <summary>
    /// Font size as a share of canvas height: a canvas 1080 units high gives about 28.1.
    /// </summary>
    public float FontHeightPercentage = 0.026041666f;
    public Color DefaultClickTextColor = Color.white;
    public Color HighlightClickTextColor = Color.white;

    /// <summary>
    /// Null until the first flash; kept so a running flash can be killed before another starts.
    /// </summary>
    private Sequence ClickTextSequence;

    public event Action OnBlockerButtonTriggered;
    private void RaiseOnBlockerButtonTriggered()
    {
        // A subscriber takes over the click entirely; the hint only flashes when none is attached.
        if (OnBlockerButtonTriggered != null)
            OnBlockerButtonTriggered();
        else
            TriggerFlashClickTextAnim();
    }

    public event Action OnTextBoxButtonTriggered;
    private void RaiseOnTextBoxButtonTriggered()
    {
        if (OnTextBoxButtonTriggered != null)
            OnTextBoxButtonTriggered();
        else
            TriggerFlashClickTextAnim();
    }

    public void Start()
    {
        //  Scales the font with the height of the canvas
        var canvasRT = GetComponentInChildren<Canvas>().transform as RectTransform;
        var fontSize = canvasRT.sizeDelta.y * FontHeightPercentage;

        TextBoxText.fontSize = fontSize;
        TextBoxClickAnywhereText.fontSize = fontSize;
    }

    public void SetTextPopup(string aTextKey, string aClickTextKey, Vector2 aMinAnchors, Vector2 aMaxAnchors, Vector2 aPivot)
    {
        TextBoxRectTransform.gameObject.SetActive(true);

        TextBoxText.text = LocalizationInterface.GetLocalizedText(aTextKey);
        TextBoxClickAnywhereText.text = LocalizationInterface.GetLocalizedText(aClickTextKey);

        // Zero position and size make the box fill exactly its anchor rectangle. Anchors (0.1,
        // 0.6) to (0.9, 0.9) cover 10 to 90 percent of the width and 60 to 90 percent of the
        // height.
        TextBoxRectTransform.anchorMin = aMinAnchors;
        TextBoxRectTransform.anchorMax = aMaxAnchors;
        TextBoxRectTransform.pivot = aPivot;
        TextBoxRectTransform.anchoredPosition = Vector3.zero;
        TextBoxRectTransform.sizeDelta = Vector2.zero;

        // A flash left running from an earlier popup would keep recolouring the new hint, so it is
        // stopped and the colour and style reset.
        if (ClickTextSequence != null)
        {
            DOTween.Kill(ClickTextSequence);
            ClickTextSequence.Kill();
            TextBoxClickAnywhereText.color = DefaultClickTextColor;
            TextBoxClickAnywhereText.fontStyle = FontStyles.Normal;
        }
    }

    public void SetVerticalLayoutValues(RectOffset aPadding, float aSpacing)
    {
        TextPopupVerticalLayout.padding = aPadding;
        TextPopupVerticalLayout.spacing = aSpacing;
    }

    public void ShowBlocker()
    {
        Blocker.SetActive(true);
    }

    public override bool OnBackButtonClick()
    {
        return false;
    }

    public void HideTutorialScreen()
    {
        // Hides the popup and the blocker but not the screen itself; HideScreen does that.
        TextBoxRectTransform.gameObject.SetActive(false);
        Blocker.SetActive(false);

        // Hiding mid-flash must restore the default colour and style, since the sequence is killed before
        // its last tween can do so.
        if (ClickTextSequence != null)
        {
            DOTween.Kill(ClickTextSequence);
            ClickTextSequence.Kill();
            TextBoxClickAnywhereText.color = DefaultClickTextColor;
            TextBoxClickAnywhereText.fontStyle = FontStyles.Normal;
        }
    }

    private void TriggerFlashClickTextAnim()
    {
        if (ClickTextSequence != null)
        {
            DOTween.Kill(ClickTextSequence);
            ClickTextSequence.Kill();
            TextBoxClickAnywhereText.color = DefaultClickTextColor;
            TextBoxClickAnywhereText.fontStyle = FontStyles.Normal;
        }
        // Timeline: highlight at 0 s, default colour at 0.3, highlight at 0.6, default at 0.9 and
        // highlight at 1.2. From 1.3 a one-second fade runs to the default colour, and bold italic
        // is held until the normal style returns at 2.3 s.
        var highlightStyle = FontStyles.Bold | FontStyles.Italic;

        ClickTextSequence = DOTween.Sequence();
        TextBoxClickAnywhereText.color = HighlightClickTextColor;
        TextBoxClickAnywhereText.fontStyle = highlightStyle;

        ClickTextSequence.AppendInterval(0.3f);

        ClickTextSequence.AppendCallback(() =>
        {
            TextBoxClickAnywhereText.color = DefaultClickTextColor;
            TextBoxClickAnywhereText.fontStyle = highlightStyle;
        });

        ClickTextSequence.AppendInterval(0.3f);

        ClickTextSequence.AppendCallback(() =>
        {
            TextBoxClickAnywhereText.color = HighlightClickTextColor;
            TextBoxClickAnywhereText.fontStyle = highlightStyle;
        });

        ClickTextSequence.AppendInterval(0.3f);

        ClickTextSequence.AppendCallback(() =>
            {
                TextBoxClickAnywhereText.color = DefaultClickTextColor;
                TextBoxClickAnywhereText.fontStyle = highlightStyle;
            });

        ClickTextSequence.AppendInterval(0.3f);

        ClickTextSequence.AppendCallback(() =>
        {
            TextBoxClickAnywhereText.color = HighlightClickTextColor;
            TextBoxClickAnywhereText.fontStyle = highlightStyle;
        }).AppendInterval(0.1f)
        .Append(TextBoxClickAnywhereText.DOColor(DefaultClickTextColor, 1.0f))
        .AppendCallback(() =>
        {
            TextBoxClickAnywhereText.fontStyle = FontStyles.Normal;
        });
    }

    public void HideScreen()
    {
        // The object stays active, so a running flash keeps playing while the screen is hidden.
        ScreenCanvasGroup.alpha = 0.0f;
        ScreenCanvasGroup.blocksRaycasts = ScreenCanvasGroup.interactable = false;
    }

    public void ShowScreen()
    {
        ScreenCanvasGroup.alpha = 1.0f;
        ScreenCanvasGroup.blocksRaycasts = ScreenCanvasGroup.interactable = true;
    }

    /// <summary>
    /// Parameterless public entry point for a button click, forwarding to the raise method above.
    /// </summary>
    public void OnBlockerButtonTriggeredHandler()
    {
        RaiseOnBlockerButtonTriggered();
    }

    public void OnTextBoxButtonTriggeredHandler()
    {
        RaiseOnTextBoxButtonTriggered();
    }
}
