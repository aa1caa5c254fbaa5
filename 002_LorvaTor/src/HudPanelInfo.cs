/*
 * Shows the turn and starting-player popup: a card back coloured for a player, flipped to show the
 * left-over card. Each Do method draws that card as non-selectable. It then fades the canvas group
 * with DOTween and runs the optional callback at the end. While a popup is up, the canvas group
 * blocks raycasts and is interactable; otherwise it does neither.
 */
using System;
using DG.Tweening;
using LorvaTor;
using LorvaTor.Audio;
using LorvaTor.Localization;
using LorvaTor.TutorialModule;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HudPanelInfo : MonoBehaviour
{
    [SerializeField]
    private Image CardBackImage;

    [SerializeField]
    private Animator CardAnimator;

    [SerializeField]
    private TextMeshProUGUI CardText;

    [SerializeField]
    private CanvasGroup CanvasGroup;

    [Header("Round")]
    public Color BlueRound;
    public Color RedRound;

    [Header("Halo")]
    public Color BlueHalo;
    public Color RedHalo;

    [Header("Card")]
    public GameObject Card;
    public ActionCardLayout CardLayout;

    [Header("Animation")]
    public float TurnPopupStayTime = 3f;
    public float TurnPopupFadeTime = 2.5f;

    public float StartPopupStayTime = 3f;
    public float StartPopupFadeTime = 2.5f;

    /// <summary>
    /// The popup starts hidden and does not block input.
    /// </summary>
    private void Start()
    {
        Card.SetActive(false);
        CanvasGroup.blocksRaycasts = CanvasGroup.interactable = false;
    }

    /// <summary>
    /// During an active tutorial the popup is skipped and the callback runs immediately.
    /// </summary>
    public void DoStartAnimation(EPlayerColor aColor, Action aOnActionDone = null)
    {
        if (TutorialManager.Instance.IsTutorialActive())
        {
            aOnActionDone?.Invoke();
            return;
        }

        DLCSkinSettings skin = GameManager.Instance.CurrentGame.GameInfo.SkinSettings;
        CardBackImage.sprite = (aColor == EPlayerColor.Blue) ? skin.CardColorsInfo.BluePlayerCardBack : skin.CardColorsInfo.RedPlayerCardBack;

        Card.SetActive(true);
        // With the board flipped Blue counts as the opponent, otherwise Red does.
        CardAnimator.SetBool("OpponentsTurn", GameManager.Instance.CurrentGame.Board.BoardIsFlipped ? aColor == EPlayerColor.Blue : aColor == EPlayerColor.Red);

        CardLayout.DrawActionCard(GameManager.Instance.CurrentGame.GameFlow.GetLeftOverCard(), false);

        Card.transform.localEulerAngles = Vector3.zero;
        CanvasGroup.blocksRaycasts = CanvasGroup.interactable = true;
        // The fade-in and the flip from 0 to 180 degrees are separate tweens, so the stay interval
        // counts from their start. With stay 3 and fade 2.5, the card is fully shown at 2.5 s and
        // the fade-out starts at 3 s.
        DOTween.Sequence()
                .AppendCallback(() =>
                {
                    AudioInterface.PlaySound("Onitama_New Turn");
                    DOTween.To((a) => CanvasGroup.alpha = a, 0, 1, StartPopupFadeTime);
                    DOTween.To((r) => Card.transform.localEulerAngles = new Vector3(0, r, 0), 0, 180f, StartPopupFadeTime);
                })
                .AppendInterval(StartPopupStayTime)
                .AppendCallback(() =>
                {
                    DOTween.To((a) => CanvasGroup.alpha = a, 1, 0, StartPopupFadeTime);
                })
                .AppendCallback(() =>
                {
                    CanvasGroup.blocksRaycasts = CanvasGroup.interactable = false;
                    Card.SetActive(false);
                    aOnActionDone?.Invoke();
                });
    }

    /// <summary>
    /// Leaves the popup up afterwards and calls back once the fade-in tween ends.
    /// </summary>
    public void DoTutorialShowStartingPlayerAnim(EPlayerColor aColor, Action aOnActionDone)
    {
        CardLayout.DrawActionCard(GameManager.Instance.CurrentGame.GameFlow.GetLeftOverCard(), false);

        Card.SetActive(true);
        CardAnimator.SetBool("IsTutorial", true);
        Card.transform.localEulerAngles = Vector3.zero;

        CanvasGroup.blocksRaycasts = CanvasGroup.interactable = true;
        DOTween.Sequence()
                .Append(DOTween.To((a) => CanvasGroup.alpha = a, 0, 1.5f, StartPopupFadeTime))
                .AppendCallback(() =>
                {
                    aOnActionDone?.Invoke();
                });
    }

    /// <summary>
    /// Stays visible for 1 s, fades out over 1 s, then hides the card and calls back, 2 s in all.
    /// </summary>
    public void DoTutorialShowStartingCardAnim(Action aOnActionDone)
    {
        CardLayout.DrawActionCard(GameManager.Instance.CurrentGame.GameFlow.GetLeftOverCard(), false);

        Card.SetActive(true);
        CardAnimator.SetBool("IsTutorial", false);
        Card.transform.localEulerAngles = Vector3.zero;

        CanvasGroup.blocksRaycasts = CanvasGroup.interactable = true;
        DOTween.Sequence()
                .AppendInterval(1f)
                .Append(DOTween.To((a) => CanvasGroup.alpha = a, 1, 0, 1f))
                .AppendCallback(() => {

                        CanvasGroup.blocksRaycasts = CanvasGroup.interactable = false;
                        Card.SetActive(false);
                        aOnActionDone?.Invoke();
                });
    }

    /// <summary>
    /// Hands off to the board shadow animation for the state's player of this colour and passes the
    /// callback through.
    /// </summary>
    public void DoTutorialPlayerAnimation(EPlayerColor aColor, Action aOnActionDone = null)
    {
        GameManager.Instance.CurrentGame.Board.TriggerBoardShadowAnimation(GameManager.Instance.CurrentGame.Board.State.Players.Find(p => p.PlayerColor == aColor), true, true, aOnActionDone);
    }

    /// <summary>
    /// Online and AI games say "you" only when the starting player is a human and the local player.
    /// Local games name the colour instead.
    /// </summary>
    public void SetStartingCardText(PlayerState aPlayerToStart, bool aIsOnlineGame, bool aIsAIGame)
    {
        if (aIsOnlineGame || aIsAIGame)
        {
            CardText.text = aPlayerToStart.IsHuman && aPlayerToStart.IsMe ? LocalizationInterface.GetLocalizedText("In-Game/StartGame_You") : LocalizationInterface.GetLocalizedText("In-Game/StartGame_Opponent");
        }
        else
        {
            CardText.text = LocalizationInterface.GetLocalizedText(aPlayerToStart.PlayerColor == EPlayerColor.Blue ? "In-Game/StartGame_Blue" : "In-Game/StartGame_Red");
        }
    }
}
