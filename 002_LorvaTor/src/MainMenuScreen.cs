using System.Collections.Generic;
using LorvaTor.ScreenModule;

/// <summary>
/// The main menu: the play menu's choices, a game between two players on this device, and the store.
/// </summary>
public class MainMenuScreen : PlayMenuScreen
{
	public void OnPassNPlayTriggered()
	{
		ScreenManager.Instance.ChangeScreen(EScreen.PassNPlayGameScreen, this, EScreenTransition.MenuScreenTransition);
	}

	public void OnStoreTriggered()
	{
		ScreenManager.Instance.ChangeScreen(EScreen.StoreScreen, this, EScreenTransition.MenuScreenTransition, true, null, new List<string> { "main_menu" });
	}

	public void OnProfileTriggered()
	{
		ShowForSignedInPlayer(EScreen.PlayerProfileScreen);
	}

	/// <summary>
	/// Quick match: the search for an opponent's game, or one of the player's own that an opponent joins.
	/// </summary>
	public void OnQuickMatchTriggered()
	{
		ShowForSignedInPlayer(EScreen.MatchmakingScreen);
	}

	public void OnLeaderboardTriggered()
	{
		ShowForSignedInPlayer(EScreen.LeaderboardScreen);
	}

	/// <summary>
	/// The profile and the leaderboard are the signed-in player's: without one, the login screen opens instead.
	/// </summary>
	private void ShowForSignedInPlayer(EScreen aScreen)
	{
		if (LorvaTor.EltaVio.AsmodeeManager.Instance.IsLoggedIn())
			ScreenManager.Instance.ChangeScreen(aScreen, this, EScreenTransition.MenuScreenTransition);
		else
			ScreenManager.Instance.ShowScreen(EScreen.LoginScreen, new List<string> { aScreen + " Button - Main Menu", "pop_up" });
	}
}
