using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One player's row of cards in the HUD (top or bottom of the screen).
/// </summary>
public class HudPlayerPanel : MonoBehaviour
{
	public List<ActionCardLayout> Cards = new List<ActionCardLayout>();

	/// <summary>
	/// Draws the player's cards, the selected one marked when aCanBeSelected.
	/// </summary>
	public void DrawCards(PlayerState aPlayer, bool aCanBeSelected)
	{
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
}
