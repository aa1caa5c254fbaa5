using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One player's row of cards in the HUD (top or bottom of the screen).
/// </summary>
public class HudPlayerPanel : MonoBehaviour
{
	public List<ActionCardLayout> Cards = new List<ActionCardLayout>();

	/// <summary>
	/// The player whose cards are drawn, and whether his card buttons take clicks.
	/// </summary>
	public PlayerState Player { get; private set; }
	public bool CanBeSelected { get; set; }

	/// <summary>
	/// Draws the player's cards, the selected one marked when aCanBeSelected.
	/// </summary>
	public void DrawCards(PlayerState aPlayer, bool aCanBeSelected)
	{
		Player = aPlayer;
		CanBeSelected = aCanBeSelected;
		for (int i = 0; i < Cards.Count && i < aPlayer.Cards.Count; i++)
		{
			Cards[i].Select(i == aPlayer.SelectedCardID);
			Cards[i].DrawActionCard(aPlayer.Cards[i], aCanBeSelected);
		}
	}

	public void RemoveAllSelections()
	{
		foreach (ActionCardLayout lCard in Cards)
		{
			lCard.Select(false);
			lCard.RemoveSelection();
		}
	}

	/// <summary>
	/// Buttons of the first and second card, as the player's own card choice.
	/// </summary>
	public void OnFirstCardClicked()
	{
		if (CanBeSelected)
			Player.OnFirstCardClicked();
	}

	public void OnSecondCardClicked()
	{
		if (CanBeSelected)
			Player.OnSecondCardClicked();
	}
}
