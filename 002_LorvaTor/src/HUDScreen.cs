using System;
using System.Linq;
using DG.Tweening;
using LorvaTor.ScreenModule;

/// <summary>
/// In-game HUD: both players' cards (the top and the bottom panel follow the board side), the
/// left-over card and the start-of-game panel.
/// </summary>
public class HUDScreen : BaseScreen
{
	public HudPanelInfo PanelInfo;
	public HudPlayerPanel TopHudPlayer;
	public HudPlayerPanel BottomHudPlayer;
	public ActionCardLayout LeftOverCard;
	public float CardSwitchTime = 0.5f;

	/// <summary>
	/// The cards are read from the game's board, so aGameInfo is not kept yet.
	/// </summary>
	public void Initialize(OnitamaGameInfo aGameInfo)
	{
		LeftOverCard.gameObject.SetActive(true);
	}

	/// <summary>
	/// Redraws every card in place; only the current human player's cards can be selected.
	/// aAnimate is not used yet: the cards are placed at once.
	/// </summary>
	public void UpdateCards(bool aAnimate)
	{
		BoardState lState = GameManager.Instance.CurrentGame.Board.State;

		foreach (PlayerState lPlayer in lState.Players)
		{
			HudPlayerPanel lPanel = lPlayer.IsTopPlayer() ? TopHudPlayer : BottomHudPlayer;
			lPanel.DrawCards(lPlayer, lPlayer == lState.CurrentPlayer && lPlayer.IsHuman && lPlayer.IsMe);
		}

		if (lState.LeftOverCard != null)
			LeftOverCard.DrawActionCard(lState.LeftOverCard, false);
	}

	/// <summary>
	/// Hides the left-over card before the start panel presents it.
	/// </summary>
	public void HideLeftOverCards()
	{
		LeftOverCard.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the cards once the start transition is over.
	/// </summary>
	public void TriggerShowStartingPlayerCards(PlayerState aPlayer)
	{
		LeftOverCard.gameObject.SetActive(true);
		UpdateCards(false);
	}

	/// <summary>
	/// aPlayer has just played: his used card goes to the spare place while the spare card comes
	/// to him, then the cards are redrawn and aOnDone runs (at once while a saved game replays).
	/// </summary>
	public void TriggerCardSwitchAnimation(PlayerState aPlayer, bool aIsGameStarted, Action aOnDone)
	{
		(aPlayer.IsTopPlayer() ? TopHudPlayer : BottomHudPlayer).RemoveAllSelections();
		DOTween.Sequence().AppendInterval(aIsGameStarted ? CardSwitchTime : 0f).AppendCallback(() =>
		{
			UpdateCards(false);
			if (aOnDone != null)
				aOnDone();
		});
	}

	/// <summary>
	/// Once a move is chosen no card can be selected until the next player's cards are drawn.
	/// </summary>
	public void PreventCardsSelection()
	{
		TopHudPlayer.CanBeSelected = BottomHudPlayer.CanBeSelected = false;
	}

	/// <summary>
	/// The winning move: the cards stop taking clicks.
	/// </summary>
	public void EndHUDAnimation()
	{
		PreventCardsSelection();
	}

	public void HideHUDPanelInfo()
	{
		PanelInfo.gameObject.SetActive(false);
	}

	/// <summary>
	/// Buttons of the first and second card: only the panel of the player to play takes them.
	/// </summary>
	public void OnFirstCardClicked()
	{
		(TopHudPlayer.CanBeSelected ? TopHudPlayer : BottomHudPlayer).OnFirstCardClicked();
	}

	public void OnSecondCardClicked()
	{
		(TopHudPlayer.CanBeSelected ? TopHudPlayer : BottomHudPlayer).OnSecondCardClicked();
	}

	#region Tutorial

	public void HighlightPlayerCards(EPlayerColor aColor)
	{
		foreach (ActionCardLayout lCard in (TopHudPlayer.Player.PlayerColor == aColor ? TopHudPlayer : BottomHudPlayer).Cards)
			lCard.HighlightCard();
	}

	public void RemoveHighlightPlayerCards()
	{
		foreach (ActionCardLayout lCard in TopHudPlayer.Cards.Concat(BottomHudPlayer.Cards))
			lCard.RemoveHighlightCard();
	}

	/// <summary>
	/// Marks the one card the tutorial lets the player pick, and allows only that one; null clears both.
	/// </summary>
	public void TutorialOnlyAllowCardToBeSelected(string aCardId)
	{
		GameManager.Instance.CurrentGame.GameFlow.TutorialCardSelectionConstraint(aCardId == null ? new System.Collections.Generic.List<string>() : new System.Collections.Generic.List<string> { aCardId });
		foreach (ActionCardLayout lCard in TopHudPlayer.Cards.Concat(BottomHudPlayer.Cards))
			lCard.TutorialSetOnlyCardAllowed(aCardId);
	}

	#endregion
}
