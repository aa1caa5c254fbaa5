/*
 * Refreshes the HUD cards, with false, when a card animation ends.
 */
using LorvaTor;
using UnityEngine;
using UnityEngine.UI;

public class HudCardAnimationEvents : MonoBehaviour
{
    // Called from Animation's Event
    public void OnCardAnimationEnded()
    {
        GameManager.Instance.CurrentGame.HUD.UpdateCards(false);
    }
}
