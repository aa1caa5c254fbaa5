/*
 * Routes the player from the play menu to online or local play. Online play needs a logged-in
 * server connection; without one, the login screen opens with a label naming the button and
 * "pop_up". With one, the app's version is checked before the server browser is shown. Local play
 * opens its screen directly.
 */
using UnityEngine;

using LorvaTor;
using LorvaTor.ScreenModule;
using LorvaTor.Audio;
using System.Collections.Generic;
using LorvaTor.Localization;
using LorvaTor.EltaVio;
using LorvaTor.VersionModule;

public class PlayMenuScreen : BaseScreen {
  [SerializeField] CanvasGroup ScreenCanvasGroup;
  public void OnInviteBuddyTriggered()
  {
    if(LorvaTor.MonoSingleton<LorvaTor.EltaVio.AsmodeeManager>.Instance.ServerConnection.IsLoggedIn)
    {
    }
    else
    {
      // Logged-in players get no action from this button; only logged-out players are sent to the
      // login screen.
      ScreenManager.Instance.ShowScreen(EScreen.LoginScreen, new List<string> { "Invite Buddy Button - Play Menu", "pop_up"});
    }
  }

  public void OnOnlineTriggered()
  {
    if(LorvaTor.MonoSingleton<LorvaTor.EltaVio.AsmodeeManager>.Instance.ServerConnection.IsLoggedIn)
    {
      // A logged-in player still has to pass the version check before reaching the server browser.
      CheckLatestVersion(EScreen.ServerBrowserScreen);
    }
    else
    {
      ScreenManager.Instance.ShowScreen(EScreen.LoginScreen, new List<string>{"Online Button - Play Menu", "pop_up"});
    }
  }

  void CheckLatestVersion(EScreen aScreenToShow)
  {
    // Input stays locked until the version callback runs, so repeated taps cannot start
    // overlapping checks.
    ScreenCanvasGroup.interactable = false;

    LorvaTor.MonoSingleton<VersionManager>.Instance.OnlineVersion.HasLatestVersion(versionStatus =>
    {
      // Input is unlocked before the result is handled, so the screen stays usable when a popup is
      // shown instead of a screen change.
      ScreenCanvasGroup.interactable = true;

      switch(versionStatus)
      {
        // Only an up-to-date app moves on to aScreenToShow; the other two results show an OK-only
        // popup and the player stays on this menu.
        case EOnlineVersionStatus.AppIsUpToDate : ScreenManager.Instance.ChangeScreen(aScreenToShow, this, EScreenTransition.MenuScreenTransition); break;
        case EOnlineVersionStatus.AppRequiresUpdate : GenericPopup.Show(EGenericPopupPreset.OkOnly, LocalizationInterface.GetLocalizedText("ErrorMsg/UpdateRequired"), LocalizationInterface.GetLocalizedText("ErrorMsg/DownloadNewVersionMessage"), new GenericPopupInfo()); break;
        case EOnlineVersionStatus.UnableToFetchVersion : GenericPopup.Show(EGenericPopupPreset.OkOnly, LocalizationInterface.GetLocalizedText("ErrorMsg/NotOnline"), LocalizationInterface.GetLocalizedText("ErrorMsg/ConnectionRequired"), new GenericPopupInfo()); break;
      }
    });
  }

  public void OnLocalTriggered()
  {
    // Local play skips both the login check and the version check.
    ScreenManager.Instance.ChangeScreen(EScreen.LocalGameScreen, this, EScreenTransition.MenuScreenTransition);
  }
}
