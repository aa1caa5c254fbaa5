/*
 * Drives a slide-out options panel built on a horizontal ScrollRect: normalized position 0 means
 * closed and 1 means open, and Update watches that position each frame to flip IsOpen and show or
 * hide the content. OpenOptionScreen and CloseOptionScreen animate the scroll position with
 * DOTween, together with the chat screen's handle, and IsOpen is set before the animation starts.
 * Start caches the settings/chat screen, subscribes to the started-game list and lays out either
 * the in-game or the menu variant depending on whether a game is current. Slider and toggle
 * callbacks write straight into the shared application configuration, which is saved locally when
 * the panel closes and on destroy. Quitting or forfeiting logs a match-stop analytics event before
 * the game returns to the main menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LorvaTor;
using LorvaTor.Audio;
using LorvaTor.EltaVio;
using LorvaTor.Localization;
using LorvaTor.ScreenModule;
using LorvaTor.TutorialModule;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OptionScreen : MonoBehaviour {

  /// <summary>
  /// Static and writable, these links are read only at click time by the social-button handlers at
  /// the end of the class.
  /// </summary>
  public static string SupportUrl = "https://support.publisher.example/en/support/";
  public static string TwitterLink = "https://twitter.com/examplestudio";
  public static string TwitterFrenchLink = "https://twitter.com/examplestudio_fr";
  public static string FacebookLink = "https://www.facebook.com/ExampleStudio";
  public static string YoutubeLink = "https://www.youtube.com/examplestudio";
  public static string InstagramLink = "https://www.instagram.com/examplestudio/";

  #region Public Fields

  /// <summary>
  /// Only the raycastTarget of this object's Image is touched, through DisableHandle and
  /// EnableHandle.
  /// </summary>
  public GameObject Handle;
  public CanvasGroup CanvasGroup;
  public ChatOptionHandle OptionHandleComponent;
  public GameObject OptionContent;

  /// <summary>
  /// SetOptionScreen keeps exactly one of the in-game and menu groups visible and interactive,
  /// depending on whether a game is current.
  /// </summary>
  [Header("Canvas Groups")]
  public CanvasGroup InGameCanvasGroup;
  public CanvasGroup MenuCanvasGroup;
  public CanvasGroup ForfeitBtnCanvasGroup;
  public GameObject ForfeitBtnObject;

  [Header("Scroll view")]
  public ScrollRect Scrollview;
  /// <summary>
  /// Moved vertically by OnChatScreenMoved and GetHandleTweenMovement using m_HandleOffset.
  /// </summary>
  public RectTransform OptionHandleRectTransform;

  [Header("Notification")]
  [SerializeField]
  private GameObject HandleNotificationIcon;
  [SerializeField]
  private TextMeshProUGUI HandleNotificationTxt;

  [Header("Sound/Music")]
  public Slider SoundSliderGameScreen;
  public Slider MusicSliderGameScreen;
  public Slider SoundSliderMenuScreen;
  public Slider MusicSliderMenuScreen;

  [Header("In Game Options")]
  public GameObject NumberGamesResume;
  public TextMeshProUGUI NumberGamesResumeText;

  [Header("Skin Selection")]
  [SerializeField]
  private SkinSelectionCarousel SkinCarousel;

  [Header("Dropdowns")]
  [SerializeField]
  private LanguageSelectionDropdown LanguageDropdown;

  [HideInInspector]
  public bool IsOpen = false;

  #endregion Public Fields

  #region Private Fields

  /// <summary>
  /// Resolved in Start. Opening, closing and OnPointerUp read its Chat and velocity constants, so
  /// they depend on Start having run.
  /// </summary>
  private SettingsChatScreen SettingsChatScreen;

  /// <summary>
  /// Stored negated by SetOffset and added to every handle position.
  /// </summary>
  private float m_HandleOffset;

  #endregion Private Fields

  #region Mono Behavior

  private void Start() {
    SettingsChatScreen = MonoSingleton<ScreenManager>.Instance.GetScreen(EScreen.SettingsChatScreen) as SettingsChatScreen;

    // Removed again in OnDestroy.
    MonoSingleton<AsmodeeManager>.Instance.ServerConnection.StartedGameListReceivedEvent += UpdateStartedGameCount;
    SetOptionScreen();
    UpdateStartedGameCount();

    LanguageDropdown.Initialize(OnShadowElementClicked);
    SkinCarousel.Initialize(MonoSingleton<ScreenManager>.Instance.GetScreen(EScreen.SettingsChatScreen));

    // The content starts hidden. Update shows it once the scroll position rises above 0.001.
    OptionContent.SetActive(false);
  }

  /// <summary>
  /// Both branches test the same 0.001 threshold and differ only by IsOpen, so each crossing fires
  /// once. Dropping to 0 on a close saves the configuration through OnOptionScreenClosed and hides
  /// the content.
  /// </summary>
  private void Update() {
    if (IsOpen) {
      if (Scrollview.horizontalNormalizedPosition < 0.001f ) {
        IsOpen = false;
        OnOptionScreenClosed();
        OptionContent.SetActive(false);
      }
    }
    else if (Scrollview.horizontalNormalizedPosition > 0.001f) {
      OptionContent.SetActive(true);
      IsOpen = true;
    }
  }

  private void OnDestroy() {
    // The forfeit handler may never have been added; removing a delegate that is not subscribed
    // does nothing in C#.
    if (MonoSingleton<AsmodeeManager>.IsInstantiated) {
      MonoSingleton<AsmodeeManager>.Instance.ServerConnection.StartedGameListReceivedEvent -= UpdateStartedGameCount;
      MonoSingleton<AsmodeeManager>.Instance.ServerConnection.PlayerForfeitedEvent -= OnForfeitReceived;
    }

    if (OnitamaApplicationManager.Instance) {
      OnitamaApplicationManager.Instance.SaveGameConfiguration(false);
    }
  }

  public void DisableHandle() {
    Handle.GetComponent<Image>().raycastTarget = false;
  }

  public void EnableHandle() {
    Handle.GetComponent<Image>().raycastTarget = true;
  }
  #endregion Mono Behavior

  #region Private/Internal Methods

  private void UpdateStartedGameCount() {
    // With no current game, -1 is passed as the id to leave out of the count.
    long currentGameId = MonoSingleton<GameManager>.Instance.CurrentGame != null ? MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.GameID : -1;

    int resumableGames = MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GetStartedGameCount(currentGameId);
    // A count of 0 hides the in-panel badge. The handle icon additionally requires a current game.
    NumberGamesResume.SetActive(resumableGames > 0);
    NumberGamesResumeText.text = resumableGames.ToString();

    HandleNotificationIcon.SetActive(MonoSingleton<GameManager>.Instance.CurrentGame != null && resumableGames > 0);
    HandleNotificationTxt.text = resumableGames.ToString();
  }

  public void SetOptionScreen() {
    if (MonoSingleton<GameManager>.Instance.CurrentGame != null) {
      InGameCanvasGroup.alpha = 1;
      InGameCanvasGroup.interactable = InGameCanvasGroup.blocksRaycasts = true;

      MenuCanvasGroup.alpha = 0;
      MenuCanvasGroup.interactable = MenuCanvasGroup.blocksRaycasts = false;

      // The chained assignment gives the game-screen and menu sliders the same stored volume.
      SoundSliderMenuScreen.value = SoundSliderGameScreen.value = OnitamaApplicationManager.Instance.Configuration.Settings.SoundVolumePercentage;
      MusicSliderMenuScreen.value = MusicSliderGameScreen.value = OnitamaApplicationManager.Instance.Configuration.Settings.MusicVolumePercentage;

      // The forfeit button exists only for online games. Its canvas group is also made visible and
      // clickable in that case, and hidden and inert otherwise.
      ForfeitBtnObject.SetActive(MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.IsOnline);

      ForfeitBtnCanvasGroup.alpha = MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.IsOnline ? 1 : 0;
      ForfeitBtnCanvasGroup.blocksRaycasts = ForfeitBtnCanvasGroup.interactable = MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.IsOnline;

      // The badge and handle icon are refreshed here only in the in-game layout. The menu layout
      // simply hides the icon.
      UpdateStartedGameCount();
    }
    else {
      InGameCanvasGroup.alpha = 0;
      InGameCanvasGroup.interactable = InGameCanvasGroup.blocksRaycasts = false;

      MenuCanvasGroup.alpha = 1;
      MenuCanvasGroup.interactable = MenuCanvasGroup.blocksRaycasts = true;

      SoundSliderMenuScreen.value = OnitamaApplicationManager.Instance.Configuration.Settings.SoundVolumePercentage;
      MusicSliderMenuScreen.value = OnitamaApplicationManager.Instance.Configuration.Settings.MusicVolumePercentage;

      HandleNotificationIcon.SetActive(false);
    }
  }

  public void CloseOptionScreen(Action aCallback = null) {
    IsOpen = false;

    // An open language dropdown is hidden first so it does not stay on screen over a closed panel.
    if (LanguageDropdown.IsOpened) {
      LanguageDropdown.Hide();
    }

    // The closing tween drives the scroll position and the chat handle together over 0.2 s. The
    // content is hidden here only when a callback is given. Otherwise Update hides it once the
    // position drops below 0.001. Scrolling is disabled meanwhile, as when opening.
    Scrollview.enabled = false;
    DOTween.Sequence()
      .Append(DOTween.To((float a) => { Scrollview.horizontalNormalizedPosition = a; }, Scrollview.horizontalNormalizedPosition, 0, 0.2f))
      .Join(SettingsChatScreen.Chat.GetHandleTweenMovement(Scrollview.horizontalNormalizedPosition, 0, 0.2f))
      .AppendCallback(() => {
        Scrollview.enabled = true;
        if (aCallback != null)
        {
          aCallback();
          OptionContent.SetActive(false);
        }
      });
  }

  public void OpenOptionScreen(Action aCallback = null) {
    // Does nothing while the chat is open, so the two sliding panels are never opened together.
    if ( SettingsChatScreen.Chat.IsOpen) {
      return;
    }

    IsOpen = true;

    Scrollview.enabled = false;
    // The content is shown before the tween so it is visible while sliding. Update won't toggle it
    // again because IsOpen is already true.
    OptionContent.SetActive(true);

    DOTween.Sequence()
        .Append(DOTween.To((float a) => { Scrollview.horizontalNormalizedPosition = a; }, Scrollview.horizontalNormalizedPosition, 1, 0.2f))
        .Join(SettingsChatScreen.Chat.GetHandleTweenMovement(Scrollview.horizontalNormalizedPosition, 1, 0.2f))
        .AppendCallback(() => {
          Scrollview.enabled = true;
          if (aCallback != null)
          {
            aCallback();
          }
        });
  }

  private void OnOptionScreenClosed() {
    // Saves locally only; the cloud profile is not saved on close.
    OnitamaApplicationManager.Instance.SaveGameConfiguration(aCloudSaveProfile: false);
  }

  public void OnLegalButtonTriggered() {
    MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.LegalScreen);
  }
  public void OnLogoutButtonTriggered() {
    MonoSingleton<AsmodeeManager>.Instance.Logout();
  }

  public void OnMusicValueChanged(float aNewMusicValue) {
    float lOldValue = OnitamaApplicationManager.Instance.Configuration.Settings.MusicVolumePercentage;
    OnitamaApplicationManager.Instance.Configuration.Settings.MusicVolumePercentage = aNewMusicValue;
    AudioInterface.ChangeCategoryVolume("Music", aNewMusicValue);
    // Music is restarted only when the volume leaves exactly 0 during a game. For example, going
    // from 0 to 0.3 plays the current skin's game music, while going from 0.2 to 0.5 only changes
    // the category volume.
    if ( lOldValue == 0f && aNewMusicValue > 0f && MonoSingleton<GameManager>.Instance.CurrentGame != null) {
      AudioInterface.PlayMusic(MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.SkinSettings.GameMusicID, 1f);
    }
  }

  public void OnRulesButtonTriggered() {
    MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.RulesScreen);
  }

  public void OnSoundValueChanged(float aNewSoundValue) {
    OnitamaApplicationManager.Instance.Configuration.Settings.SoundVolumePercentage = aNewSoundValue;
    AudioInterface.ChangeCategoryVolume("Sound", aNewSoundValue);
  }

  public void OnNotificationsValueChanged(bool aNotificationsOn) {
    OnitamaApplicationManager.Instance.Configuration.Settings.NotificationsOn = aNotificationsOn;
    // The stored flag and the push-notification subscription are updated together.
    OneSignalManager.Instance.SetSubscription(aNotificationsOn);
  }

  public void OnRateNowButtonTriggered() {
    RatingPopup.OnRateNow();
  }

  public void OnSupportButtonTriggered() {
    Helpshift.HelpshiftSdk.getInstance().showFAQs();
  }

  public void OnTutorialButtonTriggered() {
    // Matchmaking is ended and its screen hidden before all screens are hidden.
    if ( MonoSingleton<ScreenManager>.Instance.IsScreenShown(EScreen.MatchmakingScreen )) {
      ((MatchmakingScreen)MonoSingleton<ScreenManager>.Instance.GetScreen(EScreen.MatchmakingScreen)).EndMatchmaking();
      MonoSingleton<ScreenManager>.Instance.HideScreen(EScreen.MatchmakingScreen);
    }

    MonoSingleton<ScreenManager>.Instance.HideAllScreens();

    // The tutorial game starts only in the close tween's final callback. CloseOptionScreen then
    // hides the content, because a callback was supplied.
    CloseOptionScreen(() => {
      MonoSingleton<GameManager>.Instance.StartLocalGame(MonoSingleton<TutorialManager>.Instance.CurrentTutorial.TutorialGameSetup);
    });
  }

  public void OnResumeGamesButtonTriggered() {
    // The panel closes even when the resume screen is already shown and the method returns early.
    CloseOptionScreen();
    if (MonoSingleton<ScreenManager>.Instance.IsScreenShown(EScreen.ResumeGamesScreen)) {
      return;
    }
    if (MonoSingleton<TutorialManager>.Instance.IsTutorialActive()) {
      // The tutorial overlay is hidden while the resume screen is up. The callback handed to
      // ShowScreen shows it again if the tutorial is still active.
      MonoSingleton<TutorialManager>.Instance.TutorialScreen.HideScreen();
    }

    Action lCallback = () => {
      if (MonoSingleton<TutorialManager>.Instance.IsTutorialActive()) {
        MonoSingleton<TutorialManager>.Instance.TutorialScreen.ShowScreen();
      }
    };

    MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.ResumeGamesScreen, lCallback);
  }

  public void OnMainMenuButtonTriggered() {
    // An ongoing tutorial needs a Yes/No confirmation before ExitGame runs; otherwise the game is
    // left at once.
    if (MonoSingleton<TutorialManager>.Instance.CurrentTutorial.TutorialIsOngoing) {
      GenericPopupInfo lGenericPopupInfo = new GenericPopupInfo();
      lGenericPopupInfo.YesButtonCallback += () => {
        ExitGame();
      };

      GenericPopup.Show(EGenericPopupPreset.YesNo, LocalizationInterface.GetLocalizedText("Menus/CancelGame"), LocalizationInterface.GetLocalizedText("Menus/QuitTutorialMessage"), lGenericPopupInfo);
    }
    else {
      ExitGame();
    }
  }

  private void ExitGame() {
    // Requires a current game whose players include one marked IsMe and another. LINQ First throws
    // when no player matches.
    PlayerState lOwnPlayer = MonoSingleton<GameManager>.Instance.CurrentGame.Board.State.Players.First(p => p.IsMe);
    PlayerState lOtherPlayer = MonoSingleton<GameManager>.Instance.CurrentGame.Board.State.Players.First(p => p != lOwnPlayer);

    Dictionary<string, object> param = new Dictionary<string, object>();
    param.Add("match_session_id", MonoSingleton<GameManager>.Instance.GetMatchId(false));
    param.Add("map_id", "default");
    param.Add("time_active_sec", MonoSingleton<GameManager>.Instance.CurrentGame.GetGameTime());
    param.Add("player_count_human", MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.AmplitudeInfo.PlayerCountHuman.ToString());
    param.Add("player_count_ai", MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.AmplitudeInfo.PlayerCountAI.ToString());
    // Logged one higher than the game's stored hot-leave count.
    param.Add("player_hotleave_count", MonoSingleton<GameManager>.Instance.CurrentGame.PlayerHotleaveCount + 1);
    param.Add("player_playorder", MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.AmplitudeInfo.PlayOrder.ToString());
    param.Add("end_reason", "quit");
    // Reports "victory" if the opponent already forfeited, otherwise "not_ended".
    param.Add("player_result", MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.OtherPlayerHasForfeited ? "victory" : "not_ended");
    param.Add("is_online", MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.AmplitudeInfo.IsOnline ? "TRUE" : "FALSE");
    param.Add("mode", MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.AmplitudeInfo.Mode);
    param.Add("game_turn", MonoSingleton<GameManager>.Instance.CurrentGame.GameFlow.Moves.Count);
    param.Add("win_loss_reason", "quit");
    // Counts are derived from 5 minus the pawns left. For example, an opponent with 3 pawns left
    // gives 2 captured.
    param.Add("disciples_captured", 5 - lOtherPlayer.PlayerPawns.Count);
    param.Add("disciples_lost", 5 - lOwnPlayer.PlayerPawns.Count);

    // The AI level is added only for offline games that are not pass-and-play.
    if (!MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.AmplitudeInfo.IsOnline &&
        !MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.IsPassAndPlayGame())
    {
      param.Add("ai_difficulty", MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.GetAILevel());
    }

    MonoSingleton<AmplitudeManager>.Instance.LogEvent(EAmplitudeEvent.MATCH_STOP, param);

    // Analytics are logged before QuitGame so the game's state is still readable, and the panel is
    // closed afterwards.
    MonoSingleton<GameManager>.Instance.CurrentGame.QuitGame(EScreen.MainMenuScreen, false);

    CloseOptionScreen();
  }

  public void OnForfeitButtonTriggered() {
    GenericPopupInfo lGenericPopupInfo = new GenericPopupInfo();
    lGenericPopupInfo.YesButtonCallback = () => {
      // Removing the handler before adding it keeps a single subscription if the player confirms
      // more than once.
      MonoSingleton<AsmodeeManager>.Instance.ServerConnection.PlayerForfeitedEvent -= OnForfeitReceived;
      MonoSingleton<AsmodeeManager>.Instance.ServerConnection.PlayerForfeitedEvent += OnForfeitReceived;
      MonoSingleton<AsmodeeManager>.Instance.ServerConnection.ForfeitGame(MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.GameID);
    };

    GenericPopup.Show(EGenericPopupPreset.YesNo, LocalizationInterface.GetLocalizedText("Menus/ForfeitGame"), LocalizationInterface.GetLocalizedText("Menus/ForfeitGameMessage"), lGenericPopupInfo);
  }

  /// <summary>
  /// Reacts only when the forfeiting player is the connected player; forfeits by anyone else are
  /// ignored. It unsubscribes first, logs a forfeited match-stop event, closes the panel through
  /// the settings screen's Options, then quits to the main menu with true.
  /// </summary>
  private void OnForfeitReceived(com.zenmerix.async.GameForfeitedRequest aForfeitRequest) {
    com.zenmerix.Player lForfeitedPlayer = MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.GetPlayerWithLocalId(aForfeitRequest.player_id).DowPlayer;
    com.zenmerix.Player lConnectedPlayer = MonoSingleton<AsmodeeManager>.Instance.ServerConnection.Persistence.ConnectedPlayer;

    if (lConnectedPlayer != null && lConnectedPlayer.id == lForfeitedPlayer.id) {
      MonoSingleton<AsmodeeManager>.Instance.ServerConnection.PlayerForfeitedEvent -= OnForfeitReceived;

      PlayerState lOwnPlayer = MonoSingleton<GameManager>.Instance.CurrentGame.Board.State.Players.First(p => p.IsMe);
      PlayerState lOtherPlayer = MonoSingleton<GameManager>.Instance.CurrentGame.Board.State.Players.First(p => p != lOwnPlayer);

      Dictionary<string, object> param = new Dictionary<string, object>();
      param.Add("match_session_id", MonoSingleton<GameManager>.Instance.GetMatchId(false));
      param.Add("map_id", "default");
      param.Add("time_active_sec", MonoSingleton<GameManager>.Instance.CurrentGame.GetGameTime());
      param.Add("player_count_human", MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.AmplitudeInfo.PlayerCountHuman.ToString());
      param.Add("player_count_ai", MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.AmplitudeInfo.PlayerCountAI.ToString());
      param.Add("player_hotleave_count", MonoSingleton<GameManager>.Instance.CurrentGame.PlayerHotleaveCount + 1);
      param.Add("player_playorder", MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.AmplitudeInfo.PlayOrder.ToString());
      param.Add("end_reason", "forfeited");
      // Reports "victory" if the opponent already forfeited, otherwise "defeat".
      param.Add("player_result", MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.OtherPlayerHasForfeited ? "victory" : "defeat");
      param.Add("is_online", MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.AmplitudeInfo.IsOnline);
      param.Add("mode", MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.AmplitudeInfo.Mode);
      param.Add("game_turn", MonoSingleton<GameManager>.Instance.CurrentGame.GameFlow.Moves.Count);
      param.Add("win_loss_reason", "quit");
      param.Add("disciples_captured", (5 - lOtherPlayer.PlayerPawns.Count).ToString());
      param.Add("disciples_lost", (5 - lOwnPlayer.PlayerPawns.Count).ToString());

      MonoSingleton<AmplitudeManager>.Instance.LogEvent(EAmplitudeEvent.MATCH_STOP, param);

      ((SettingsChatScreen)MonoSingleton<ScreenManager>.Instance.GetScreen(EScreen.SettingsChatScreen)).Options.CloseOptionScreen();

      MonoSingleton<GameManager>.Instance.CurrentGame.QuitGame(EScreen.MainMenuScreen, true);
    }
  }

  #endregion Private/Internal Methods

  #region OptionHandle Behavior

  public void OnPointerDown() {
    OptionHandleComponent.OnPointerDown();
  }

  /// <summary>
  /// Decides how a released drag finishes. A game that has already ended always closes the panel. A
  /// flick faster than MIN_VELOCITY but slower than VELOCITY_BOOST is raised to VELOCITY_BOOST in
  /// the same direction. A release near the resting end of the current state toggles the panel,
  /// which is how a tap works. Any other release is pushed with the boost velocity, negative past
  /// the halfway point and positive otherwise.
  /// </summary>
  public void OnPointerUp() {
    OptionHandleComponent.OnPointerUp();
    
    if (MonoSingleton<GameManager>.Instance.CurrentGame != null && MonoSingleton<GameManager>.Instance.CurrentGame.GameFlow.State == GameFlow.EGameFlowState.GameEnded) {
      CloseOptionScreen();
      return;
    }

    // For example, if MIN_VELOCITY were 100 and VELOCITY_BOOST 1000, a release at -400 becomes
    // -1000, while one at -1500 is left unchanged.
    if (Mathf.Abs(Scrollview.velocity.x) > SettingsChatScreen.MIN_VELOCITY && Mathf.Abs(Scrollview.velocity.x) < SettingsChatScreen.VELOCITY_BOOST) {
      Scrollview.velocity = new Vector2((Scrollview.velocity.x < 0 ? -1 : 1)* SettingsChatScreen.VELOCITY_BOOST, 0);
    }
    else if (IsOpen && Scrollview.horizontalNormalizedPosition > 0.95) {
      CloseOptionScreen();
    }
    else if (!IsOpen && Scrollview.horizontalNormalizedPosition < 0.05) {
      OpenOptionScreen();
    }
    else if (Scrollview.horizontalNormalizedPosition > 0.5) {
      Scrollview.velocity = new Vector2(-SettingsChatScreen.VELOCITY_BOOST, 0);
    }
    else {
      Scrollview.velocity = new Vector2(SettingsChatScreen.VELOCITY_BOOST, 0);
    }

    // The tab sound plays on every release except the ended-game case, which returns early.
    AudioInterface.PlaySound("Onitama_Open Tab");
  }

  /// <summary>
  /// Clicking the backdrop commits the dropdown's current choice when it is open; Start passes this
  /// to the dropdown as its callback.
  /// </summary>
  public void OnShadowElementClicked() {
    if (LanguageDropdown.IsOpened) {
      LanguageDropdown.OnDropdownSelected();
    }
  }

  public void OnChatScreenMoved(Vector2 aNewPosition) {
    // The handle's y is the offset plus (1 - x) times -2000. For example, x = 1 gives the offset
    // alone, x = 0.5 gives offset - 1000 and x = 0 gives offset - 2000.
    OptionHandleRectTransform.anchoredPosition = new Vector2(0, m_HandleOffset + (1-aNewPosition.x) * -2000);
  }

  /// <summary>
  /// Same formula as OnChatScreenMoved, tweened from the current to the target position, so it can
  /// be joined to the chat's open and close sequences.
  /// </summary>
  public Tweener GetHandleTweenMovement( float aCurrentPosition, float aTargetPosition, float aAnimTime) {
    return DOTween.To((float a) => { OptionHandleRectTransform.anchoredPosition = new Vector2(0, m_HandleOffset + (1 - a) * -2000); }, aCurrentPosition, aTargetPosition, aAnimTime);
  }

  public void SetOffset(float aOffset ) {
    // The offset is stored negated, and the handle is placed at its x = 1 position straight away.
    m_HandleOffset = -aOffset;
    OnChatScreenMoved(new Vector2(1, 0));
  }
  #endregion OptionHandle Behavior

  #region Social Buttons

  public void OnTwitterButtonTriggered()
  {
    string lLink;
    // The French link is chosen only when the localization language is exactly "French"; every
    // other language gets the default link.
    if (LocalizationInterface.Language == "French")
       lLink = TwitterFrenchLink;
    else
       lLink = TwitterLink;
    Application.OpenURL(lLink);
  }

  public void OnFacebookButtonTriggered()
  {
    Application.OpenURL(FacebookLink);
  }

  public void OnYoutubeButtonTriggered()
  {
    Application.OpenURL(YoutubeLink);
  }

  public void OnInstagramButtonTriggered()
  {
    Application.OpenURL(InstagramLink);
  }

  #endregion
}
