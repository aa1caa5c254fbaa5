using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RentaBex.PlayReal.Game.Domain.GameState.Events;
using com.adjust.sdk;
using ProtoBuf.Meta;
using UnityEngine;
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.Audio;
using LorvaTor.LoggerModule;
using LorvaTor.Localization;
using LorvaTor.SaveModule;
using LorvaTor.ScreenModule;
using LorvaTor.TutorialModule;
using RentaBex.PlayReal.Plugin.Domain.GameState;
using Logger = LorvaTor.LoggerModule.Logger;

/// <summary>
/// Class that manages a game
/// </summary>
public class OnitamaGame : MonoBehaviour
{
  /// <summary>
  /// Reference to the board component in the game
  /// </summary>
  public BoardComponent Board;

  /// <summary>
  /// Reference to the HUD screen component
  /// </summary>
  public HUDScreen HUD;

  /// <summary>
  /// Switch to debug a game with the debug cards
  /// </summary>
  public static bool UseDebugCards = false;

  /// <summary>
  /// List of debug cards by default
  /// </summary>
  public static List<string> DebugCards = new List<string>() { "tiger", "dragon", "turtle", "boar", "monkey" };

  /// <summary>
  /// Custom time keeping counter that need the active game to be the focused application to be incremented
  /// </summary>
  public float GameFocusTime{ get; private set; }

  /// <summary>
  /// Total Game time
  /// </summary>
  public float GameTotalTime { get; private set; }

  /// <summary>
  /// Property on the game flow for easier to access
  /// </summary>
  public GameFlow GameFlow { get; private set; }

  /// <summary>
  /// Wrapper on the game online variable for easier access throughout the game.
  /// </summary>
  public OnitamaGameInfo GameInfo { get; private set; }

  /// <summary>
  /// Switch to know if we need to refresh Base game state
  /// </summary>
  private bool m_NeedGameStateBaseRefresh = false;

  /// <summary>
  /// Last opponent Presence in game
  /// </summary>
  private EPlayerPresence m_OpponentLastPresence; 

  /// <summary>
  /// Keep track of the number of player hot leave in the game
  /// </summary>
  public int PlayerHotleaveCount { get; private set; }

  /// <summary>
  /// Manage game abort notification
  /// </summary>
  void OnGameAborted()
  {
    // Only an abort caused by the local player forfeiting is handled here; the game goes offline
    // and pauses so no further online moves are sent.
    if (GameInfo.MePlayerHasForfeited)
    {
      // Sent before IsOnline is cleared, so the stop event still reports the match as online.
      SendAmplitudeAbortGameEvent();
      Logger.Log("Received Player timeout", ELogType.Store);
      GameInfo.IsOnline = false;
      GameFlow.PauseGame();
    }
  }
  
  /// <summary>
  /// Manage GameBaseState refresh
  /// </summary>
  private void StartedGameListReceivedHandler()
  {
    /// Update game state to avoid abnormal behaviour.
    if (m_NeedGameStateBaseRefresh)
    {
      // If this game is not in the list, the flag stays set and the next list received tries
      // again.
      var startedGames = MonoSingleton<AsmodeeManager>.Instance.ServerConnection.StartedGamesList;
      for(int i = 0; i < startedGames.Count(); i++)
      {
        if (startedGames[i].game_id == GameInfo.GameID)
        {
          if (startedGames[i].data != null)
          {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(startedGames[i].data);
            GameStateBase newGSB = new GameStateBase();
            // The payload is deserialized with the server connection's protobuf-net model into a
            // new GameStateBase, and only the Base part of the game state is replaced.
            newGSB = (GameStateBase)MonoSingleton<AsmodeeManager>.Instance.ServerConnection.ServerConnection.GameDataModel.Deserialize(ms, newGSB, typeof(GameStateBase));
            GameInfo.GameState.Base = newGSB;
          }
          
          // The flag is cleared as soon as this game is found, even when the server sent no data,
          // so a missing payload does not trigger another attempt until the next resume.
          m_NeedGameStateBaseRefresh = false;
          
          break;
        }
      }
    }
  }

  /// <summary>
  /// Notif presence info
  /// </summary>
  /// <param name="aPlayer"></param>
  public void OnPlayerPresenceInfoReceivedHandler(Player aPlayer)
  {
    // Reports about the local player are ignored; only the opponent's presence feeds the hot leave
    // count.
    if (aPlayer.DowPlayer.w_w_w_id != MonoSingleton<AsmodeeManager>.Instance.ServerConnection.MyWwwId)
    {
      /// Increment hot leave count
      if (aPlayer.Presence != EPlayerPresence.InGame && m_OpponentLastPresence != default(EPlayerPresence) && m_OpponentLastPresence != EPlayerPresence.Present)
        PlayerHotleaveCount++;
      // Stored for every opponent report, including the ones that do not count, so the next change
      // is compared against the latest state.
      m_OpponentLastPresence = aPlayer.Presence;
    }
  }

  public void OnDestroy()
  {
    // Unsubscribing is skipped when a singleton is already gone, since accessing Instance after it
    // is destroyed could create a new one during shutdown.
    if (MonoSingleton<AsmodeeManager>.IsInstantiated)
    {
      MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameAbortedEvent -= OnGameAborted;
      MonoSingleton<AsmodeeManager>.Instance.ServerConnection.StartedGameListReceivedEvent -= StartedGameListReceivedHandler;
      MonoSingleton<AsmodeeManager>.Instance.ServerConnection.OnUpdatePlayerPresence -= OnPlayerPresenceInfoReceivedHandler;
    }
    
    if (MonoSingleton<NetworkChecker>.IsInstantiated)
    {
      MonoSingleton<NetworkChecker>.Instance.OnPingValueChanged -= OnNetworkConnectionChangedHandler;
    }
    
    // Runs even when the game was never quit, so AI agents stop whenever this object is destroyed.
    // GameInfo must be set by then, since KillAIThreads reads it.
    KillAIThreads();
    if ( GameFlow != null)
    {
      GameFlow.Destroy();
    }
  }

  /// <summary>
  /// See <see cref="MonoBehaviour.OnApplicationPause(bool)"/>.
  /// </summary>
  /// <param name="aPause">Is the application sent to background has a result of this function. True is paused and false is is resuming the application</param>
  void OnApplicationPause(bool aPause)
  {
    if (aPause == false)
    {
      if (GameInfo.IsOnline)
        m_NeedGameStateBaseRefresh  = true;
    }
    
    if (GameFlow != null)
    {
      GameFlow.OnApplicationPause(aPause);
    }
  }

  /// <summary>
  /// See <see cref="MonoBehaviour.Start()"/>.
  /// </summary>
  public void Start()
  {
    // Subscribed before GameInfo is assigned, so the immediate check below does nothing for the
    // popup; GameInfo is null until later in Start.
    MonoSingleton<NetworkChecker>.Instance.OnPingValueChanged += OnNetworkConnectionChangedHandler;
    OnNetworkConnectionChangedHandler(MonoSingleton<NetworkChecker>.Instance.IsConnected);
    
    Logger.Log("OnitamaGame Start function", ELogType.GameInitialization);

    MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameAbortedEvent += OnGameAborted;
    MonoSingleton<AsmodeeManager>.Instance.ServerConnection.StartedGameListReceivedEvent += StartedGameListReceivedHandler;
    MonoSingleton<AsmodeeManager>.Instance.ServerConnection.OnUpdatePlayerPresence += OnPlayerPresenceInfoReceivedHandler;
      
    // The screen is kept awake for the whole match; QuitGame returns it to the system setting.
    Screen.sleepTimeout = SleepTimeout.NeverSleep;

    // Starts the focus interval at the current time so the first loss of focus adds only the time
    // played since Start.
    GameFocusTime = Time.time;

    GameInfo = (OnitamaGameInfo)MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameInfo;
    // Setup Game parameters for local game
    if (!GameInfo.IsOnline)
    {
      // Setup new game if save is null
      if (GameInfo.LocalSave == null)
      {
        // A new local game gets its save written right away, so the match can be reloaded even if
        // the app stops before any move is made. Its GameID is the number of games already played.
        OnitamaApplicationManager.Instance.Configuration.LocalSave = new LocalSaveGame();
        OnitamaApplicationManager.Instance.Configuration.LocalSave.Version = LorvaTor.VersionModule.VersionManager.ApplicationVersionNumber.GetVersionStr();
        OnitamaApplicationManager.Instance.Configuration.LocalSave.GameID = OnitamaApplicationManager.Instance.Configuration.Settings.TotalGamesPlayed;
        
        OnitamaApplicationManager.Instance.Configuration.LocalSave.AIType = GameInfo.AILevel;
        OnitamaApplicationManager.Instance.Configuration.LocalSave.IsAIGame = GameInfo.GetAllPlayers().Exists(p => p.Agent is AiAgent);
        OnitamaApplicationManager.Instance.Configuration.LocalSave.CardsUsed = GameInfo.GameCards.Select( c => c.CardID).ToArray();
        // The starting player is the first entry of NextPlayers at setup time, so the base state
        // must already list the next players here.
        OnitamaApplicationManager.Instance.Configuration.LocalSave.StartingPlayerID = GameInfo.GameState.Base.NextPlayers.First();
        OnitamaApplicationManager.Instance.Configuration.LocalSave.SkinSettings = GameInfo.SkinSettings.StoreID.ToString();
        OnitamaApplicationManager.Instance.SaveGameConfiguration(false);
      }
      else // Setup old Game 
      {
        // Tutorial saves do not replay moves; the tutorial manager drives the board instead, and
        // InitializationMovesCount is left unchanged.
        if (GameInfo.LocalSave.IsTutorial)
        {
          MonoSingleton<TutorialManager>.Instance.StartTutorial();
        }
        else
        {
          foreach (PlayerMove pm in GameInfo.LocalSave.PlayerMoves)
          {
            // Each saved move is rebuilt as a MovePawn followed by a PlayerChange to the other
            // player, so the event list alternates move and turn hand-over in saved order. This
            // assumes exactly one other player besides the mover, since First throws if none is
            // found.
            GameInfo.GameState.Base.Events.Add(new MovePawn(pm.PlayerLocalID, (int)pm.InitialPosition.x, (int)pm.InitialPosition.y, (int)pm.TargetPosition.x, (int)pm.TargetPosition.y, pm.CardUsed));
            Player player = GameInfo.GetPlayerWithLocalId(pm.PlayerLocalID);
            // The player is matched by reference, so the lookup must return the same instance held
            // in GetAllPlayers for this to find the opponent.
            int otherPlayerLocalID = GameInfo.GetLocalIDWithPlayer(GameInfo.GetAllPlayers().First(p => p != player));
            GameInfo.GameState.Base.Events.Add(new PlayerChange(otherPlayerLocalID, otherPlayerLocalID));
          }
          GameInfo.InitializationMovesCount = GameInfo.LocalSave.PlayerMoves.Count;

          // FindLast scans the rebuilt events, so with no saved moves lastMove is null and the
          // count stays at 0.
          MovePawn lastMove = GameInfo.GameState.Base.Events.FindLast(e => e is MovePawn) as MovePawn;
          int myPlayerLocalID = GameInfo.GetLocalIDWithPlayer(GameInfo.GetAllPlayers().First(p => p.IsMe()));

          // If lastmove of the game was not my move, offset must be minus 1
          if ((lastMove != null) && (lastMove.PlayerLocalId != myPlayerLocalID))
          {
            // Offsets the replay count so the first live move after a reload lines up with whose
            // turn it is: five saved moves with the opponent moving last give 4, and Max keeps a
            // single such move from going below 0.
            GameInfo.InitializationMovesCount = Mathf.Max(0, GameInfo.InitializationMovesCount - 1);
          }
        }
        
        GameInfo.AILevel = GameInfo.LocalSave.AIType;
        GameInfo.SetGameCards(GameManager.Instance.DeckMap.GetCardsByCardID(GameInfo.LocalSave.CardsUsed));
        GameInfo.SkinSettings = GameManager.Instance.SkinMap.GetSkinSettingsByIDName(GameInfo.LocalSave.SkinSettings);
      }
      // Only one of the two saves is set at this point: the new configuration save when the game
      // is new, the loaded save otherwise.
      GameInfo.GameID = GameInfo.LocalSave == null ? OnitamaApplicationManager.Instance.Configuration.LocalSave.GameID : GameInfo.LocalSave.GameID;
    }
    else
    {
      // Init opponent info online
      var opponent =((OnitamaGameInfo)MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameInfo).GetAllPlayers().First(p => p.DowPlayer.w_w_w_id !=  MonoSingleton<AsmodeeManager>.Instance.ServerConnection.MyWwwId);
      m_OpponentLastPresence = opponent.Presence;
    }

    Logger.Log("Finished setting game info", ELogType.GameInitialization);

    // Set the current game reference in the game manager
    GameManager.Instance.CurrentGame = this;

    // Init amplitude parameter
    GameInfo.AmplitudeInfo.PlayerCountHuman = GameInfo.GetAllPlayers().Count(p => p.Agent is HumanAgent);
    GameInfo.AmplitudeInfo.PlayerCountAI = GameInfo.GetAllPlayers().Count(p => p.Agent is AiAgent);
    // Play order is 1 when the local player moves first and 2 otherwise. Online, the first
    // player's local id is compared with the connected player's server id; offline, local id 1 is
    // taken as the first seat.
    GameInfo.AmplitudeInfo.PlayOrder = GameInfo.IsOnline ? (GameInfo.GetFirstPlayerLocalId() != MonoSingleton<AsmodeeManager>.Instance.ServerConnection.Persistence.ConnectedPlayer.id ? 2 : 1 ) : (GameInfo.GetFirstPlayerLocalId() == 1 ? 1 : 2);
    GameInfo.AmplitudeInfo.IsOnline = GameInfo.IsOnline;
    // Mode is "online" for online games, "tutorial" for an AI game loaded from a tutorial save,
    // "solo" for other AI games and "passandplay" when no AI agent is present.
    GameInfo.AmplitudeInfo.Mode = GameInfo.IsOnline ? "online" : ( (GameInfo.GetAllPlayers().Count(p => p.Agent is AiAgent) > 0) ? (GameInfo.LocalSave != null && GameInfo.LocalSave.IsTutorial ? "tutorial" : "solo") : "passandplay");
      
    var matchStart = new Dictionary<string, object>();
    // Passing true asks for a fresh match session id, while the stop event passes false so both
    // events share the same id.
    matchStart.Add("match_session_id", GameManager.Instance.GetMatchId(true));
    matchStart.Add("map_id", "default");
    matchStart.Add("player_count_human", GameInfo.AmplitudeInfo.PlayerCountHuman.ToString());
    matchStart.Add("player_count_ai", GameInfo.AmplitudeInfo.PlayerCountAI.ToString());
    matchStart.Add("player_playorder", GameInfo.AmplitudeInfo.PlayOrder.ToString());
    matchStart.Add("launch_method", GameInfo.LaunchMethod.ToString());
    matchStart.Add("is_online", GameInfo.AmplitudeInfo.IsOnline);
    matchStart.Add("mode", GameInfo.AmplitudeInfo.Mode);
    matchStart.Add("skin_id", GameInfo.SkinSettings.StoreID.ToString());
    matchStart.Add("card_pack_id", GameManager.Instance.DeckMap.GetDecksUsedString(GameInfo.UsedDecks));
    // AI difficulty is sent only for offline games that are not pass and play.
    if (!GameInfo.AmplitudeInfo.IsOnline && !GameInfo.IsPassAndPlayGame())
	{
		matchStart.Add("ai_difficulty", GameInfo.GetAILevel());
	}

    MonoSingleton<AmplitudeManager>.Instance.LogEvent(EAmplitudeEvent.MATCH_START, matchStart);

    // The rest of the setup waits on board and screen work that spans frames, so it runs as a
    // coroutine after all the game info above is ready.
    StartCoroutine(StartGameCoroutine());
  }

  /// <summary>
  /// See <see cref="MonoBehaviour.Update(), called every 
  /// frame"/>.
  /// </summary>
  void Update()
  {
    if ((GameFlow != null))
    {
      GameFlow.Update();
    }
  }

  void OnApplicationFocus(bool focus)
  {
    if (focus == true)
    {
      GameFocusTime = Time.time;
    }
    else
    {
      // Store intermediary time
      GameTotalTime += Time.time - GameFocusTime;
    }
  }
  
  /// <summary>
  /// On Network connection change handler
  /// </summary>
  /// <param name="aHasNetworkConnection">Has network connection</param>
  private void OnNetworkConnectionChangedHandler(bool aHasNetworkConnection)
  {
    if (GameInfo != null && GameInfo.IsOnline && !aHasNetworkConnection)
    {
      GenericPopupInfo popupInfo = new GenericPopupInfo();
      popupInfo.YesButtonCallback = delegate
      {
        MonoSingleton<ScreenManager>.Instance.HideAllScreens();
        if (GameManager.Instance.CurrentGame != null)
        {
          // The current game is looked up again when the button is pressed, since the match may
          // already have ended while the popup was open.
          GameManager.Instance.CurrentGame.GameInfo.Reset();
          GameManager.Instance.CurrentGame.QuitGame();
        }
        else if (!MonoSingleton<ScreenManager>.Instance.IsScreenShown(EScreen.MainMenuScreen))
        {
          MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.MainMenuScreen);
        }
      };
      
      // The handler leaves the server game the next time the login status changes, then
      // unsubscribes. A new subscription is added each time the connection drops during an online
      // game.
      MonoSingleton<AsmodeeManager>.Instance.ServerConnection.OnLoginStatusChanged += LeaveGameAfterReconnecting;
      
      GenericPopup.Show(EGenericPopupPreset.OkOnly, LocalizationInterface.GetLocalizedText("ErrorMsg/NoConnection"), LocalizationInterface.GetLocalizedText("ErrorMsg/ConnectionRequired"), popupInfo);
    }
  }

  private void LeaveGameAfterReconnecting(bool aLoginStatus)
  {
    if (aLoginStatus && MonoSingleton<AsmodeeManager>.Instance.ServerConnection.Persistence.CurrentGameDetails != null)  
    {
      MonoSingleton<AsmodeeManager>.Instance.ServerConnection.LeaveGame(true, false);
    }

    // Unsubscribed whatever the result, so the leave is tried only once per subscription.
    MonoSingleton<AsmodeeManager>.Instance.ServerConnection.OnLoginStatusChanged -= LeaveGameAfterReconnecting;
  }

  /// <summary>
  /// Get correct game time on desactivation of the application
  /// </summary>
  /// <returns>Time spent in game</returns>
  public float GetGameTime()
  {
    // If no time was recorded, use the time since the application started
    if (GameTotalTime <= 0)
    {
      // When no focus loss has been recorded, time since application start is used and stored, so
      // later calls return that same value.
      GameTotalTime = Time.time;
    }

    // Return the cumulative time spent in game
    return GameTotalTime;
  }

  IEnumerator StartGameCoroutine()
  {
    if (UseDebugCards == true)
    {
      // Debug correct cards
      GameInfo.SetGameCards(GameManager.Instance.DeckMap.GetCardsByCardID(DebugCards.ToArray()));
    }
    
    HUD = (HUDScreen)MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.HUDScreen);

    yield return Board.SetupBoard(GameInfo.SkinSettings);

    // Create game flow object and initialize it
    GameFlow = new GameFlow(GameInfo, Board, HUD);
    // GameFlow reads the board state, which is only ready on the next frame.
    yield return null; // BoardState is not yet initialized, must wait one frame

    // Start game flow to setup the GameFlow object then do remaining initializations that triggers game flow functions
    yield return GameFlow.Initialize();

    Logger.Log("Initialization of board component starting", ELogType.GameInitialization);
    // The board is turned to match the starting color of the last game card.
    Board.SetBoardRotation(GameInfo.GameCards.Last().StartingColor);

    // Initialize HUD elements for game
    HUD.Initialize(GameInfo);
    HUD.UpdateCards(false);
    Board.TriggerBoardShadowAnimation(Board.State.CurrentPlayer, false, false, null);
    
    // Gives the board and HUD animations a second before the skin sprites are swapped.
    yield return new WaitForSeconds(1f);
    // Apply the skin sprites to the HUD
    yield return HUD.TriggerSpriteSwapsCoroutine(GameInfo.SkinSettings.StoreID);
    
    Logger.Log("Hiding screens showed", ELogType.GameInitialization);

    // Show OptionChat screen
    if (!MonoSingleton<ScreenManager>.Instance.IsScreenShown(EScreen.SettingsChatScreen))
      MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.SettingsChatScreen);
	// Apply the skin sprites to the settings and chat screen
	yield return MonoSingleton<ScreenManager>.Instance.GetScreen(EScreen.SettingsChatScreen).TriggerSpriteSwapsCoroutine(GameInfo.SkinSettings.StoreID);

    Logger.Log("Calling game flow start game", ELogType.GameInitialization);
    // Start Game Flow
    GameFlow.StartGame();
    
    AudioInterface.PlayMusic(GameInfo.SkinSettings.GameMusicID);
  }

  /// <summary>
  /// Function called when the game is finished to trigger transition to the results
  /// screen
  /// </summary>
  public void EndGame()
  {
    // Send Match counts info
    ApplicationSettings s = OnitamaApplicationManager.Instance.Configuration.Settings;
    // Every finished match raises the global count; then exactly one of the online, solo or pass
    // and play counts is raised. Games where either side forfeited count as online even after
    // IsOnline was cleared by an abort.
    s.TotalGamesPlayed++;
    var eventToken = AdjustEvents.GetEventToken("MATCHCOUNT_GLOBAL_", s.TotalGamesPlayed);
    // An empty token means no Adjust event is defined for this count, so nothing is sent.
    if (eventToken != string.Empty) Adjust.trackEvent(new com.adjust.sdk.AdjustEvent(eventToken));
    if (GameInfo.OtherPlayerHasForfeited || GameInfo.MePlayerHasForfeited || GameInfo.IsOnline)
    {
      s.TotalOnlineGamesPlayed++;
      eventToken = AdjustEvents.GetEventToken("MATCHCOUNT_ONLINE_", s.TotalOnlineGamesPlayed);
      if (eventToken != string.Empty) Adjust.trackEvent(new com.adjust.sdk.AdjustEvent(eventToken));
    }
    else if (GameInfo.GetAllPlayers().Exists(p => p.Agent is AiAgent))
    {
      s.TotalAIGamesPlayed++;
      eventToken = AdjustEvents.GetEventToken("MATCHCOUNT_SOLO_", s.TotalAIGamesPlayed);
      if (eventToken != string.Empty) Adjust.trackEvent(new com.adjust.sdk.AdjustEvent(eventToken));
    }
    else
    {
      s.TotalPassNPlayGamesPlayed++;
      eventToken = AdjustEvents.GetEventToken("MATCHCOUNT_PASSANDPLAY_", s.TotalPassNPlayGamesPlayed);
      if (eventToken != string.Empty) Adjust.trackEvent(new com.adjust.sdk.AdjustEvent(eventToken));
    }

    if (!GameInfo.IsOnline)
    {
      // A finished local game clears its save so it is not offered for reloading.
      OnitamaApplicationManager.Instance.Configuration.LocalSave = null;
    }
    // Save settings data
    OnitamaApplicationManager.Instance.SaveGameConfiguration(true);

		// Show results
		if (!MonoSingleton<ScreenManager>.Instance.IsScreenShown(EScreen.ResultScreen))
			MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.ResultScreen);
	}

  /// <summary>
  /// Stop Game on AI client
  /// </summary>
  private void KillAIThreads()
  {
    foreach(Player p in GameInfo.GetAllPlayers())
    {
      if (p.Agent is OnitamaAIAgent)
      {
        (p.Agent as OnitamaAIAgent).Stop();
      }
    }
  }

  /// <summary>
  /// Tells the server to leave the game
  /// </summary>
  /// <param name="aScreenToShow">The screen the player will be shown after leaving a match. 
  /// By default this is the main menu</param>
  /// <param name="aTriggerTransitionAnimation">Wheter to trigger the transiton animation
  /// when leaving the game</param>
  public void QuitGame(EScreen aScreenToShow = EScreen.MainMenuScreen, bool aTriggerTransitionAnimation = true, System.Action aCallback = null)
  {
    // AI agents are stopped before the game flow ends so they do not act on a finished game.
    KillAIThreads();
    
    // End the game flow
    GameFlow.EndGame ();

		// Close options, chat and reset
		SettingsChatScreen topRightmenus = MonoSingleton<ScreenManager>.Instance.GetScreen(EScreen.SettingsChatScreen) as SettingsChatScreen;

		topRightmenus.Options.CloseOptionScreen();
		topRightmenus.Chat.CloseChatScreen();
		topRightmenus.Options.EnableHandle();
		topRightmenus.Chat.EnableHandle();

    if (AudioInterface.IsMusicPlaying())
    {
      AudioInterface.StopMusic(0f);
    }
    
    if (MonoSingleton<TutorialManager>.Instance.IsTutorialActive())
    {
      MonoSingleton<TutorialManager>.Instance.EndTutorial();
    }

	Screen.sleepTimeout = SleepTimeout.SystemSetting;

    // Hide screens and go back to menu
    MonoSingleton<ScreenManager>.Instance.HideAllScreens(null, new List<EScreen> { { EScreen.ResultScreen } });
    if (!MonoSingleton<ScreenManager>.Instance.IsScreenShown(EScreen.BackgroundScreen))
    {
      MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.BackgroundScreen);
    }
    
    // Reset the settings and chat screen sprites
    MonoSingleton<ScreenManager>.Instance.GetScreen(EScreen.SettingsChatScreen).TriggerSpriteSwaps(EStoreProductId.count);

    // Leaves the server game before the current game reference is cleared.
    MonoSingleton<AsmodeeManager>.Instance.ServerConnection.LeaveGame(true, true);
    // Remove the game manager reference of the current game
    GameManager.Instance.CurrentGame = null;
    if (aTriggerTransitionAnimation)
	{
      MonoSingleton<ScreenManager>.Instance.Transition.TriggerTransition(EScreenTransition.Start_EndOfGameTransition, EScreenTransitionType.Trigger, delegate
      {
        // EScreen.Count means no screen should be shown after leaving.
        if (aScreenToShow != EScreen.Count)
		  MonoSingleton<ScreenManager>.Instance.ShowScreen(aScreenToShow);
        
		MonoSingleton<ScreenManager>.Instance.HideScreenIfShowed(EScreen.ResultScreen);

        // The gameplay scene is unloaded only once the start transition has finished, and the end
        // transition and the callback run only after the unload.
        MonoSingleton<SceneManager>.Instance.UnloadScene(EScene.OnitamaGameplay, delegate
        {
          MonoSingleton<ScreenManager>.Instance.Transition.TriggerTransition(EScreenTransition.End_EndOfGameTransition, EScreenTransitionType.Trigger);
          
          if (aCallback != null)
          {
            aCallback();
          }
        });
      });
	}
        else
        {
          MonoSingleton<SceneManager>.Instance.UnloadScene(EScene.OnitamaGameplay, delegate
          {
            if (aScreenToShow != EScreen.Count)
              MonoSingleton<ScreenManager>.Instance.ShowScreen(aScreenToShow);

            if (aCallback != null)
            {
              aCallback();
            }
          });
	}
  }

  /// <summary>
  /// Send Amplitude AbortGame
  /// </summary>
  private void SendAmplitudeAbortGameEvent()
  {
    PlayerState ownPlayerState = Board.State.Players.First(p => p.IsMe);
    PlayerState opponentPlayerState = Board.State.Players.First(p => p != ownPlayerState);

    // Send match stop event to Amplitude
	var matchStop = new Dictionary<string, object>();
	matchStop.Add("match_session_id", GameManager.Instance.GetMatchId(false));
	matchStop.Add("map_id", "default");
	matchStop.Add("time_active_sec", GetGameTime());
	matchStop.Add("player_count_human", GameInfo.AmplitudeInfo.PlayerCountHuman.ToString());
	matchStop.Add("player_count_ai", GameInfo.AmplitudeInfo.PlayerCountAI.ToString ());
	// The current player's own quit is added to the opponent's recorded hot leaves, so a quit with
	// two earlier opponent hot leaves reports 3.
	matchStop.Add("player_hotleave_count", PlayerHotleaveCount + 1 );
	matchStop.Add("player_playorder", GameInfo.AmplitudeInfo.PlayOrder);
	matchStop.Add("end_reason", "quit");
	matchStop.Add("player_result", GameInfo.OtherPlayerHasForfeited ? "victory" : "not_ended");
	matchStop.Add("is_online", GameInfo.AmplitudeInfo.IsOnline);
	matchStop.Add("mode", GameInfo.AmplitudeInfo.Mode);
	matchStop.Add("game_turn", GameFlow.Moves.Count);
	matchStop.Add("win_loss_reason", "quit");
	// Five pawns per side are assumed at the start, so an opponent with 3 pawns left gives 2
	// captured.
	matchStop.Add("disciples_captured", (5 - opponentPlayerState.PlayerPawns.Count).ToString());
	matchStop.Add("disciples_lost", (5 - ownPlayerState.PlayerPawns.Count).ToString());
	matchStop.Add("skin_id", GameInfo.SkinSettings.StoreID.ToString());
	matchStop.Add("card_pack_id", GameManager.Instance.DeckMap.GetDecksUsedString(GameInfo.UsedDecks));

	MonoSingleton<AmplitudeManager>.Instance.LogEvent(EAmplitudeEvent.MATCH_STOP, matchStop);
  }

#region Debug
  /// <summary>
  /// Debug function used to save a game to a format that will be automatically
  /// loadable on a new game
  /// </summary>
  [Debug(EDebugType.Trigger, EDebugCategory.InGame, "Save Debug Game")]
  public void SaveGameProgress()
  {
    LocalSaveGame localSave = new LocalSaveGame();
    localSave.SaveFileName = "DEBUG_GAME_SAVE";
    localSave.AIType = GameInfo.AILevel;
    localSave.IsAIGame = GameInfo.GetAllPlayers().Exists(p => p.Agent is AiAgent);
    localSave.CardsUsed = GameInfo.GameCards.Select(c => c.CardID).ToArray();
    localSave.StartingPlayerID = GameInfo.GameState.Base.NextPlayers.First();
    // The moves are stored as references, not copies, so the save uses the game flow's own move
    // list.
    localSave.PlayerMoves = GameFlow.Moves;
    MonoSingleton<SaveManager>.Instance.Save(localSave);
  }

  /// <summary>
  /// Function used in debugging to trigger victory by forcing a final move of the master on a temple
  /// </summary>
  [Debug(EDebugType.Trigger, EDebugCategory.InGame, "Trigger insta win")]
  public void TriggerInstantWin()
  {
    GameFlow.TriggerInstantWin();
  }

  /// <summary>
  /// Function used to toggle the insta kill feature
  /// </summary>
  [Debug(EDebugType.Toggle, EDebugCategory.InGame, "Toggle insta Kills", "IsInstaKillActive")]
  public void ToggleInstaKills(bool aBoolValue)
  {
    GameFlow.InstaKillActive = aBoolValue;
  }
  
  bool IsInstaKillActive() => GameFlow.InstaKillActive;

    /// <summary>
    /// Function used to toggle the move anywhere pawn feature
    /// </summary>
    [Debug(EDebugType.Toggle, EDebugCategory.InGame, "Toggle move anywhere", "IsMoveAnywhereActive")]
    public void ToggleMoveAnywherePawn(bool aMoveAnywhere)
    {
        GameFlow.ToggleMoveAnywherePawn(aMoveAnywhere);
    }
    
    bool IsMoveAnywhereActive() => GameFlow.MoveAnything;

    /// <summary>
    /// Toggle if we use debug cards or not as card set
    /// </summary>
    /// <param name="aValue">True to use debug cards, False to use sets defined by start game function</param>
    [Debug(EDebugType.Toggle, EDebugCategory.Cards, "Use Debug Cards", "IsUseDebugCardsActive")]
    public static void ToggleUseDebugCards(bool aValue)
    {
      UseDebugCards = aValue;    
    }

    static bool IsUseDebugCardsActive() => UseDebugCards;
    
    /// <summary>
    /// Change debug 1st card
    /// </summary>
    /// <param name="aNewCardName">New card name</param>
    [Debug(EDebugType.Auto, EDebugCategory.Cards, "Debug First Card")]
    public static void ChangeDebugFirstCard(string aNewCardName)
    {
      // The five card names are indexed from 0 to 4; they are used only when UseDebugCards is set
      // at the start of a game.
      DebugCards[0] = aNewCardName;
    }

    /// <summary>
    /// Change debug second card
    /// </summary>
    /// <param name="aNewCardName">New card name</param>
    [Debug(EDebugType.Auto, EDebugCategory.Cards, "Debug Second Card")]
    public static void ChangeDebugSecondCard(string aNewCardName)
    {
      DebugCards[1] = aNewCardName;
    }

    /// <summary>
    /// Change debug third card
    /// </summary>
    /// <param name="aNewCardName">New card name</param>
    [Debug(EDebugType.Auto, EDebugCategory.Cards, "Debug Third Card")]
    public static void ChangeDebugThirdCard(string aNewCardName)
    {
      DebugCards[2] = aNewCardName;
    }

    /// <summary>
    /// Change debug fourth Card
    /// </summary>
    /// <param name="aNewCardName">New card name</param>
    [Debug(EDebugType.Auto, EDebugCategory.Cards, "Debug Fourth Card")]
    public static void ChangeDebugFourthCard(string aNewCardName)
    {
      DebugCards[3] = aNewCardName;
    }

    /// <summary>
    /// Change debug fifth card
    /// </summary>
    /// <param name="aNewCardName">New card name</param>
    [Debug(EDebugType.Auto, EDebugCategory.Cards, "Debug Fifth Card")]
    public static void ChangeDebugFifthCard(string aNewCardName)
    {
      DebugCards[4] = aNewCardName;
    }
#endregion
}
