/*
 * Boots the application and owns its persisted settings. Awake sets frame pacing, network
 * checking, single touch and the random seed, and Start instantiates the GameManager prefab under
 * a new "Managers" object. When OnInitDone runs, the stored BaseConfiguration is loaded or
 * created, the language is synced with it, a duplicate-session handler is subscribed, the logo
 * screen is shown and a boot event is logged. Configuration is the shared state that the save
 * methods write back through SaveManager, posting the profile to the server only under the
 * conditions each one checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.Audio;
using LorvaTor.Localization;
using UnityEngine;
using LorvaTor.ScreenModule;
using LorvaTor.SaveModule;
using com.zenmerix;

public class OnitamaApplicationManager : ApplicationManager
{
    public GameManager GameManager;
    public AIMap AIMap;

    public bool IsTrialVersion;

    private GameObject ManagersContainer;
    private const string CONFIGURATION_FILE_NAME = "OnitamaConfiguration";

    public bool IsInitialized { get; private set; }
    public BaseConfiguration Configuration { get; private set; }

    public new static OnitamaApplicationManager Instance
    {
        // The explicit cast throws InvalidCastException if the registered ApplicationManager
        // singleton is a different subclass.
        get { return (OnitamaApplicationManager)MonoSingleton<ApplicationManager>.Instance; }
    }

    protected override void Awake()
    {
        base.Awake();
        QualitySettings.vSyncCount = 0;
        // Unity only honours targetFrameRate when vSyncCount is 0, which is why vsync is switched
        // off on the line above.
        Application.targetFrameRate = 30;

        NetworkChecker.Instance.Initialize();

        //Disable multitouch
        Input.multiTouchEnabled = false;
        // Casting the long tick count to int keeps its low 32 bits, so the seed differs on each
        // launch.
        UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);
    }


    private void Start()
    {
        //Create a container for managers for a better organisation
        ManagersContainer = new GameObject("Managers");
        ManagersContainer.transform.SetParent(transform);
        // Instantiate clones the assigned prefab, and the field is then pointed at the clone, so
        // later uses reach the scene instance rather than the asset.
        GameManager = Instantiate(GameManager).GetComponent<GameManager>();
        GameManager.gameObject.transform.SetParent(ManagersContainer.transform);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the subscription made in OnInitDone, so the server connection stops calling into
        // a destroyed manager.
        AsmodeeManager.Instance.ServerConnection.OnDuplicateSessionErrorEvent -= OnDuplicateSessionErrorHandler;
    }

    public override void OnInitDone()
    {
        // Retrieve
        GetBaseSave();

        // New game.
        if (string.IsNullOrEmpty(Configuration.Settings.Language))
        {
            //Config the first language.
            Configuration.Settings.Language = LocalizationInterface.Language;
            // Saving right away means the next launch finds a stored language and takes the else
            // branch, which restores it.
            SaveGameConfiguration();
        }
        else
        {
            //Config the last language used by player
            LocalizationInterface.Language = Configuration.Settings.Language;
        }

        //ServerConnection event: raised when user is logged in with an other device
        AsmodeeManager.Instance.ServerConnection.OnDuplicateSessionErrorEvent += OnDuplicateSessionErrorHandler;

        ScreenManager.Instance.ShowScreen(EScreen.LogoScreen);

        var data = new Dictionary<string, object>();
        data["launch_method"] = "Boot";
        data["pause_type"] = "none";
        AmplitudeManager.Instance.LogEvent(EAmplitudeEvent.APP_BOOT, data);

        // Set only after every step above has run, so code checking it can rely on Configuration
        // being loaded.
        IsInitialized = true;
    }

    private void OnDuplicateSessionErrorHandler()
    {
        GenericPopupInfo vInfo = new GenericPopupInfo();
        // Runs only when the player confirms the popup; by then Logout below has already been
        // called.
        vInfo.YesButtonCallback = () =>
        {
            //Log match stop

            if (GameManager.Instance.CurrentGame != null)
            {
                if (GameManager.Instance.CurrentGame.GameInfo.IsOnline)
                {
                    // Own and opponent states are found by IsMe; First throws if no player
                    // matches.
                    PlayerState ownPlayerState = GameManager.Instance.CurrentGame.Board.State.Players.First(p => p.IsMe);
                    PlayerState opponentPlayerState = GameManager.Instance.CurrentGame.Board.State.Players.First(p => p != ownPlayerState);


                    var data = new Dictionary<string, object>();
                    data["match_session_id"] = GameManager.Instance.GetMatchId();
                    data["map_id"] = "default";
                    data["time_active_sec"] = GameManager.Instance.CurrentGame.GetGameTime();
                    data["player_count_human"] = GameManager.Instance.CurrentGame.GameInfo.AmplitudeInfo.PlayerCountHuman.ToString();
                    data["player_count_ai"] = GameManager.Instance.CurrentGame.GameInfo.AmplitudeInfo.PlayerCountAI.ToString();
                    // The duplicate-session drop is counted as one more hot leave on top of the
                    // game's own count.
                    data["player_hotleave_count"] = GameManager.Instance.CurrentGame.PlayerHotleaveCount + 1;
                    data["player_playorder"] = GameManager.Instance.CurrentGame.GameInfo.AmplitudeInfo.PlayOrder.ToString();
                    data["end_reason"] = "duplicate_session";
                    data["player_result"] = (GameManager.Instance.CurrentGame.GameInfo.OtherPlayerHasForfeited == true ? "victory" : "not_ended");
                    data["is_online"] = GameManager.Instance.CurrentGame.GameInfo.AmplitudeInfo.IsOnline;
                    data["mode"] = GameManager.Instance.CurrentGame.GameInfo.AmplitudeInfo.Mode;
                    data["game_turn"] = GameManager.Instance.CurrentGame.GameFlow.Moves.Count;
                    data["win_loss_reason"] = "other";
                    // Each side is counted from five pawns, so an opponent with 3 left gives "2"
                    // captured.
                    data["disciples_captured"] = (5 - opponentPlayerState.PlayerPawns.Count).ToString();
                    data["disciples_lost"] = (5 - ownPlayerState.PlayerPawns.Count).ToString();
                    AmplitudeManager.Instance.LogEvent(EAmplitudeEvent.MATCH_STOP, data);

                    ScreenManager.Instance.HideAllScreens();
                    //Exit the current game. Don t go to lobby
                    GameManager.Instance.CurrentGame.QuitGame(EScreen.MainMenuScreen);
                }
            }
            else if (ScreenManager.Instance.IsOneOfTheseScreenShown(new List<EScreen> { EScreen.OnlineGameScreen, EScreen.ServerBrowserScreen, EScreen.PlayerProfileScreen, EScreen.MatchmakingScreen, EScreen.LobbyScreen }))
            {
                //In case of popup hit during connection pannel, stop the connection.
                ScreenManager.Instance.HideAllScreens();
                // With no game running but an online or matchmaking screen open, the player is
                // sent back to the main menu.
                ScreenManager.Instance.ShowScreen(EScreen.MainMenuScreen);
            }
        };
        // With the back button disabled, the popup can only be closed with its OK button, which
        // runs the callback above.
        vInfo.AllowBackButton = false;

        GenericPopup.Show(
                EGenericPopupPreset.OkOnly,
                LocalizationInterface.GetLocalizedText("Menus/Login"),
                LocalizationInterface.GetLocalizedText("ErrorMsg/AlreadyLoggedIn"),
                vInfo
            );

        //the player already have a session somewhere else, we log him out from the current session
        AsmodeeManager.Instance.Logout();

    }

    public void GetBaseSave()
    {
        // A null result is treated as a first run: a new configuration is built and written to
        // disk at once.
        Configuration = SaveManager.Instance.Load<BaseConfiguration>(CONFIGURATION_FILE_NAME);

        // New save.
        if (Configuration == null)
        {
            Configuration = new BaseConfiguration();
            Configuration.SaveFileName = CONFIGURATION_FILE_NAME;
            SaveManager.Instance.Save(Configuration);
        }

        //Check if current game save still have the correct version
        if(Configuration.LocalSave != null && Configuration.LocalSave.IsSaveVersionValid() == false)
        {
            // A saved game whose version is no longer valid is dropped, so it cannot be resumed.
            Instance.Configuration.LocalSave = null;
        }
        // Volumes are reapplied from the stored percentages every time the configuration is
        // loaded.
        AudioInterface.ChangeCategoryVolume("Sound", Configuration.Settings.SoundVolumePercentage);
        AudioInterface.ChangeCategoryVolume("Music", Configuration.Settings.MusicVolumePercentage);
    }

    public void SaveGameConfiguration(bool aCloudSaveProfile = false)
    {
        SaveManager.Instance.Save(Configuration);

        // The local write always happens first; the profile goes to the server only when asked and
        // the user is logged in.
        if (aCloudSaveProfile && AsmodeeManager.Instance.IsLoggedIn())
        {
            AsmodeeManager.Instance.RestApi.PostOnitamaProfile(Instance.Configuration.Profile);
        }
    }

    public void SaveOnitamaProfile()
    {
        // Milliseconds since 1970 (UTC), so saves made on different devices compare in time.
        Configuration.Profile.LastSaveTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        // Posts when RestApi reports authentication, then saves locally through
        // SaveGameConfiguration with its default false, so the profile is not posted twice.
        if(AsmodeeManager.Instance.RestApi.IsAuthenticated)
            AsmodeeManager.Instance.RestApi.PostOnitamaProfile(Configuration.Profile);
        SaveGameConfiguration();
    }

    #region DEBUG
    [Debug(EDebugType.Trigger, EDebugCategory.Settings, "Clear configuration")]
    public void ResetConfiguration()
    {
        // Overwrites the stored file with defaults; volumes and language already applied are left
        // as they are until the next load.
        Configuration = new BaseConfiguration();
        Configuration.SaveFileName = CONFIGURATION_FILE_NAME;
        SaveGameConfiguration();
    }
    #endregion
}
