/*
 * Shows a Yes/No popup offering the tutorial, titled and worded from localized terms, with the two
 * message terms joined by a blank line. Yes starts a local game from the current tutorial's setup,
 * increments the boot count, saves the configuration and shows the settings chat screen if it is
 * not shown; No runs the caller's skip callback. The back button is disabled, so the player has to
 * pick one.
 */
using UnityEngine;
using Eppy;
using LorvaTor;
using LorvaTor.TutorialModule;
using LorvaTor.ScreenModule;
using LorvaTor.Localization;
using LorvaTor.EltaVio;

public static class FirstTimeUserExperience
{
	private const string STRING_ASK_TUTORIAL_TERM = "FTUE/WelcomeTutoMsg";
	private const string STRING_SKIP_TUTORIAL = "FTUE/SKIP_TUTORIAL";

	
	public static void AskForTutorial( System.Action aSkipCallback )
	{
		// Ask for Tutorial
		GenericPopupInfo lPopupInfo = new GenericPopupInfo();

		lPopupInfo.YesButtonCallback = delegate
		{
			GameManager.Instance.StartLocalGame ( TutorialManager.Instance.CurrentTutorial.TutorialGameSetup );

			OnitamaApplicationManager.Instance.Configuration.Settings.BootCount++;
			OnitamaApplicationManager.Instance.SaveGameConfiguration ( false );
			
			ScreenManager.Instance.ShowScreenIfNotShowed ( EScreen.SettingsChatScreen );
		};

		lPopupInfo.NoButtonCallback = aSkipCallback;

		lPopupInfo.AllowBackButton = false;

		GenericPopup.Show( EGenericPopupPreset.YesNo, LocalizationInterface.GetLocalizedText ("Menus/Tutorial")
							, LocalizationInterface.GetLocalizedText( STRING_ASK_TUTORIAL_TERM ) + "\n\n" + LocalizationInterface.GetLocalizedText( STRING_SKIP_TUTORIAL ), lPopupInfo );
	}
}
