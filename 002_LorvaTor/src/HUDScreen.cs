using System;
using LorvaTor.ScreenModule;
using UnityEngine;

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
			lPanel.DrawCards(lPlayer, lPlayer == lState.CurrentPlayer && lPlayer.IsHuman);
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

	public void TriggerCardSwitchAnimation(PlayerState aPlayer, bool aIsGameStarted, Action aOnDone)
	{
		throw new NotImplementedException("issue 4");
	}

	public void PreventCardsSelection()
	{
		throw new NotImplementedException("issue 4");
	}

	public void EndHUDAnimation()
	{
		throw new NotImplementedException("issue 4");
	}

	public void HideHUDopPanelInfo()
	{
		throw new NotImplementedException("issue 4");
	}

	public void HighlightPlayerCards(EPlayerColor aColor)
	{
		throw new NotImplementedException("issue 4");
	}

	public void RemoveHightlightPlayerCards()
	{
		throw new NotImplementedException("issue 4");
	}

	public void TutorialOnlyAllowCardToBeSelected(string aCardId)
	{
		throw new NotImplementedException("issue 4");
	}
}
