using LorvaTor.ScreenModule;

/// <summary>
/// The main menu: the play menu's choices, and a game between two players on this device.
/// </summary>
public class MainMenuScreen : PlayMenuScreen
{
	public void OnPassNPlayTriggered()
	{
		ScreenManager.Instance.ChangeScreen(EScreen.PassNPlayGameScreen, this, EScreenTransition.MenuScreenTransition);
	}
}
