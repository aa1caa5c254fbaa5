/*
 * Fades the title in over TitleScreenFadeTime, waits TitleScreenShowedInterval, then continues as
 * if clicked, though a click can come first. The first continue checks the online version. Its
 * result leads to an update popup, the tutorial prompt on first boot, or the main menu with the
 * settings and chat overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using LorvaTor;
using LorvaTor.Localization;
using LorvaTor.VersionModule;
using LorvaTor.ScreenModule;
using DG.Tweening;

public class TitleScreen : BaseScreen
{
    public CanvasGroup TitleScreenCanvasGroup;
    public CanvasGroup ClickToContinueCanvasGroup;
    public Canvas Canvas;
    public Camera InitCamera;

    public float TitleScreenFadeTime = 1.0f;
    public float TitleScreenShowedInterval = 1.0f;
    /// <summary>
    /// Static, so the version check runs once per run even if the title screen is shown again, and
    /// a click plus the timed callback cannot both start it.
    /// </summary>
    private static bool IsFirstTimeShowed = true;

    private void Start() {
        DOTween.Sequence()
                                .Append(DOTween.To(a => TitleScreenCanvasGroup.alpha = a, 0, 1, TitleScreenFadeTime))
                                .AppendInterval(TitleScreenShowedInterval)
                                .AppendCallback(OnTitleScreenClicked);
    }

    public void OnTitleScreenClicked() {
        if(!IsFirstTimeShowed) {
            return;
        }

        IsFirstTimeShowed = false;
        // Stops the title panel from taking further clicks.
        TitleScreenCanvasGroup.blocksRaycasts = false;
        VersionManager.Instance.OnlineVersion.HasLatestVersion(CheckOnlineVersionCallback);
    }

    public void CheckOnlineVersionCallback(EOnlineVersionStatus aVersionStatus) {
        switch(aVersionStatus) {
            // The update popup cannot be dismissed with back, and its OK button still leads to the
            // main menu.
            case EOnlineVersionStatus.AppRequiresUpdate:
                GenericPopupInfo popupInfo = new GenericPopupInfo();
                popupInfo.YesButtonCallback = () => GoToMainMenuScreen();
                popupInfo.AllowBackButton = false;
                GenericPopup.Show(EGenericPopupPreset.OkOnly, LocalizationInterface.GetLocalizedText("ErrorMsg/UpdateRequired"), LocalizationInterface.GetLocalizedText("ErrorMsg/DownloadNewVersionMessage"), popupInfo);
                break;
            // A failed version fetch is treated the same as being up to date.
            case EOnlineVersionStatus.UnableToFetchVersion:
            case EOnlineVersionStatus.AppIsUpToDate:
                if(OnitamaApplicationManager.Instance.Configuration.Settings.BootCount == 0) {
                    FirstTimeUserExperience.AskForTutorial(OnSkipTutorial);
                } else {
                    GoToMainMenuScreen();
                }
                break;
        }
    }

    private void GoToMainMenuScreen() {
        if(!ScreenManager.Instance.IsScreenShown(EScreen.SettingsChatScreen)) {
            ScreenManager.Instance.ShowScreen(EScreen.SettingsChatScreen);
        }

        ScreenManager.Instance.ShowScreen(EScreen.MainMenuScreen);
        ScreenManager.Instance.HideScreen(this);
    }

    private void OnSkipTutorial() {
        ScreenManager.Instance.ShowScreenIfNotShowed(EScreen.MainMenuScreen);
        ScreenManager.Instance.ShowScreenIfNotShowed(EScreen.SettingsChatScreen);
    }
}
