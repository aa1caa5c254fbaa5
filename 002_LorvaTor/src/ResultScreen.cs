/*
 * Shows the end-of-game result and drives the rematch or exit that follows. Start reads the
 * finished game once: it decides the winner (forfeits first, then the board), fills both player
 * slots and banners, plays the victory or defeat sound and, when nobody forfeited, sends the
 * end-game analytics event. Online, the player whose DowPlayer.id is 1 creates the rematch invite,
 * while the other player scans incoming invites each Update and accepts a matching one. An
 * accepted answer leads through the started-game list, JoinGame and the game-start event to
 * reloading the gameplay scene. A real-time countdown that reaches zero quits to the main menu
 * through the No path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.LoggerModule;
using LorvaTor.Localization;
using LorvaTor.ScreenModule;
using com.zenmerix.async;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using com.zenmerix;
using Newtonsoft.Json;
using LorvaTor.Audio;
using Logger = LorvaTor.LoggerModule.Logger;
using Player = LorvaTor.EltaVio.Player;
using SceneManager = LorvaTor.ScreenModule.SceneManager;

public class ResultScreen : BaseScreen
{
	/// <summary>
	/// Starting value of the online rematch countdown, copied into m_TimerLife in Start before the
	/// coroutine begins.
	/// </summary>
	public int TimerSeconds = 30;

	public ResultScreenPlayerSlot BluePlayerSlot;
	public ResultScreenPlayerSlot RedPlayerSlot;

	public GameObject YesButton;
	public GameObject NoButton;

	public Localize TitleTextLocalize;
	public Localize InfoText;
	public TextMeshProUGUI RematchTimer;

	[Header("Banners")]
	[SerializeField]
	private CanvasGroup BlueBannerCanvasGroup;

	[SerializeField]
	private CanvasGroup RedBannerCanvasGroup;

	/// <summary>
	/// Set by Timer_Coroutine when the countdown reaches zero and consumed by Update. It is cleared
	/// there before OnNoButtonTrigger runs, so the quit happens once.
	/// </summary>
	private bool m_TimerHasEnded = false;
	/// <summary>
	/// When true, the countdown keeps running and can still end, but it stops writing the remaining
	/// seconds to RematchTimer.
	/// </summary>
	private bool m_StopTimer = false;

	/// <summary>
	/// Becomes true once the Yes button starts an online rematch, which enables the invite scan and
	/// the accept step in Update.
	/// </summary>
	private bool m_WantOnlineRematch = false;
	/// <summary>
	/// The matching rematch invite found by the invitee's scan in Update. Once set, Update accepts
	/// it on the next frame.
	/// </summary>
	private GameDetails m_InviteGameDetails;

	private Player m_Opponent;
	private Player m_Owner;
	private Player m_Invitee;
	private Player m_Inviter;

	private bool m_IsOnline;
	/// <summary>
	/// Guards AcceptInvite so that it is called and the answer handler subscribed only once, even
	/// though Update runs every frame while m_InviteGameDetails is set.
	/// </summary>
	private bool m_AttemptedRematchConnection = false;
	private bool m_WaitingForGameInvite = false;

	private bool m_IsAIGame = false;

	// Timer
	private int m_TimerLife;
	private float m_TimerStartTime;

	// Local game prev settings
	private string m_PastGameID;
	private EAILevel m_PastAILevel;

	// Game Stuff
	private PlayerState m_GameWinner;
	private PlayerState m_OwnPlayerState;
	private PlayerState m_OpponentPlayerState;
	private long m_RematchGameID;
	private DLCSkinSettings m_SkinSettings;
	private bool m_HasOpponentForfeited;
	private bool m_HasForfeited;

	/// <summary>
	/// Game ids of invites already inspected by the Update scan. Each invite is deserialized and
	/// checked once, whether or not it matched.
	/// </summary>
	private List<long> m_VerifiedGameDetails = new List<long>();

	// Amplitude
	private List<ActionCardDeck>	m_UsedDecks = new List<ActionCardDeck>();
	private GameConfiguration m_Configuration;
	private GameConfigurationData m_ConfigurationData;
	private bool m_IsWinner;
	private int m_FirstPlayerLocalID;
	private float m_GameTotalTime;
	private int m_MovesCount;
	private string m_EndGameReason;

	private void Start()
	{
		TriggerSpriteSwaps(GameManager.Instance.CurrentGame.GameInfo.SkinSettings.StoreID);
		RematchTimer.text = string.Empty;

		// Does random stuff for the Local Game
		m_PastGameID = GameManager.Instance.GetMatchId();
		m_IsOnline = GameManager.Instance.CurrentGame.GameInfo.IsOnline;
		m_PastAILevel = GameManager.Instance.CurrentGame.GameInfo.AILevel;

		// First throws if the board has no player that is both IsMe and human, so this screen
		// needs such a player. The opponent is then simply the other entry.
		m_OwnPlayerState = GameManager.Instance.CurrentGame.Board.State.Players.First((p) => p.IsMe && p.IsHuman);
		m_OpponentPlayerState = GameManager.Instance.CurrentGame.Board.State.Players.First((p) => p != m_OwnPlayerState);
		m_HasForfeited = GameManager.Instance.CurrentGame.GameInfo.MePlayerHasForfeited;
		// An opponent forfeit counts only while the board has no winner of its own. When this is
		// false, the countdown and the rematch question stay active.
		m_HasOpponentForfeited = GameManager.Instance.CurrentGame.GameInfo.OtherPlayerHasForfeited && GameManager.Instance.CurrentGame.Board.State.GetGameWinner() == null;

		//Amplitude
		m_UsedDecks = new List<ActionCardDeck>(GameManager.Instance.CurrentGame.GameInfo.UsedDecks);
		m_SkinSettings = GameManager.Instance.CurrentGame.GameInfo.SkinSettings;
		m_FirstPlayerLocalID = GameManager.Instance.CurrentGame.GameInfo.GetFirstPlayerLocalId();
		m_GameWinner = GetGameWinner();
		// If every player still has a king pawn, the game ended by reaching the temple, otherwise
		// by a capture. A forfeit below overwrites this reason with "quit".
		var allMasterPawns = GameManager.Instance.CurrentGame.Board.State.Players.All(p => p.PlayerPawns.Exists(pawn => pawn.IsKingPawn));
		m_GameTotalTime = GameManager.Instance.CurrentGame.GetGameTime();
		m_MovesCount = GameManager.Instance.CurrentGame.GameFlow.Moves.Count;
		m_EndGameReason = allMasterPawns ? "temple_reached" : "master_captured";
		// The result counts as a win only when the winner is both the local player and human. This
		// flag picks the title, the sound and the analytics player_result.
		m_IsWinner = m_GameWinner.IsMe && m_GameWinner.IsHuman;

		if (m_IsWinner)
		{
			TitleTextLocalize.SetTerm("IngameMessage/VictoryMessage");
			AudioInterface.PlaySound(GameManager.Instance.CurrentGame.GameInfo.SkinSettings.VictorySFX_ID);
		}
		else
		{
			TitleTextLocalize.SetTerm("IngameMessage/DefeatMessage");
			AudioInterface.PlaySound(GameManager.Instance.CurrentGame.GameInfo.SkinSettings.DefeatSFX_ID);
		}

		// The game counts as an AI game as soon as any player's agent is not a HumanAgent. This
		// decides how a local rematch recreates the second player.
		m_IsAIGame = !GameManager.Instance.CurrentGame.GameInfo.GetAllPlayers().All(p => p.Agent is HumanAgent);

		if (m_IsOnline)
		{
			Logger.Log("Result Screen joined from online game", ELogType.ResultScreen);
			// The profile's win count rises only when the winner's w_w_w_id equals the connected
			// player's, and the profile is saved right away.
			if (m_GameWinner.Player.DowPlayer.w_w_w_id == AsmodeeManager.Instance.ServerConnection.Player.DowPlayer.w_w_w_id)
			{
				OnitamaApplicationManager.Instance.Configuration.Profile.GamesWon++;
				OnitamaApplicationManager.Instance.SaveOnitamaProfile();
			}

			InfoText.SetTerm("IngameMessage/RematchAskMessage");

			// No countdown runs after an opponent forfeit, so that screen waits for a button press
			// instead of quitting on its own.
			if (!m_HasOpponentForfeited)
			{
				m_TimerLife = TimerSeconds;
				StartCoroutine(Timer_Coroutine());
			}

			// The opponent is the first player in the server game info whose w_w_w_id differs from
			// this client's. The owner is looked up by this client's local id.
			m_Opponent = ((OnitamaGameInfo)AsmodeeManager.Instance.ServerConnection.GameInfo).GetAllPlayers().First((p) => p.DowPlayer.w_w_w_id != AsmodeeManager.Instance.ServerConnection.MyWwwId);
			m_Owner = AsmodeeManager.Instance.ServerConnection.GameInfo.GetPlayerWithLocalId(AsmodeeManager.Instance.ServerConnection.MyLocalId);

			// The inviter will be the one with DowPlayer.id == 1
			m_Inviter = m_Owner.DowPlayer.id == 1 ? m_Owner : m_Opponent;
			// Whichever of the two is not the inviter is the invitee, so exactly one of owner and
			// opponent fills each role.
			m_Invitee = m_Owner == m_Inviter ? m_Opponent : m_Owner;

			m_Configuration = ((OnitamaGameInfo)AsmodeeManager.Instance.ServerConnection.GameInfo).GameConfiguration;
			// The previous game's configuration bytes are deserialized here for their UsedDLCs
			// list, which CreateRematchInvite passes on to the new game.
			m_ConfigurationData = ByteConverter.ByteArrayToObject<GameConfigurationData>(m_Configuration.data);

			// Clean up our current server connection since we only want actions after this
			if (AsmodeeManager.Instance.ServerConnection.IsInGame())
				AsmodeeManager.Instance.ServerConnection.LeaveGame(true, false);
		}

		// After forfeiting, only the Yes button is shown, and OnYesButtonTrigger sends that press
		// straight to the main menu.
		if (m_HasForfeited)
		{
			InfoText.SetTerm("Menus/ExpiredGameTimer");

			YesButton.SetActive(true);
			NoButton.SetActive(false);
			m_EndGameReason = "quit";
		}
		if (m_HasOpponentForfeited)
		{
			InfoText.SetTerm("IngameMessage/OpponentForfeitMessage");
			m_EndGameReason = "quit";
		}

		// Run after the forfeit checks because SetPlayers compares players against m_Opponent,
		// which is set only on the online path above.
		SetPlayers(GameManager.Instance.CurrentGame.Board.State.Players, m_GameWinner.PlayerColor);

		// Amplitude Event:
		if (!m_HasForfeited && !m_HasOpponentForfeited)
		{
			SendAmplitudeEndGameEvent();
		}

	}

	/// <summary>
	/// A forfeit decides the winner before the board does. If this client forfeited, the winner is
	/// the player whose w_w_w_id differs from the connected player's; if the other side forfeited,
	/// it is the connected player; otherwise the board's winner is used.
	/// </summary>
	private PlayerState GetGameWinner()
	{
		if (GameManager.Instance.CurrentGame.GameInfo.MePlayerHasForfeited)
			return GameManager.Instance.CurrentGame.Board.State.Players.First((p) => p.Player.DowPlayer.w_w_w_id != AsmodeeManager.Instance.ServerConnection.Persistence.ConnectedPlayer.w_w_w_id);
		else if (GameManager.Instance.CurrentGame.GameInfo.OtherPlayerHasForfeited)
			return GameManager.Instance.CurrentGame.Board.State.Players.First((p) => p.Player.DowPlayer.w_w_w_id == AsmodeeManager.Instance.ServerConnection.Persistence.ConnectedPlayer.w_w_w_id);
		else
			return GameManager.Instance.CurrentGame.Board.State.GetGameWinner();
	}

	private void Update()
	{
		// Runs the invitee side of an online rematch. The scan stays active until an invite is
		// found, then that invite is accepted in a later frame.
		if (m_WantOnlineRematch)
		{
			if (m_InviteGameDetails != null)
			{
				if (!m_AttemptedRematchConnection)
				{
					m_AttemptedRematchConnection = true;
					Logger.Log("Invitee -- Attempting to join created game", ELogType.ResultScreen);
					m_RematchGameID = m_InviteGameDetails.game_id;

					AsmodeeManager.Instance.ServerConnection.OnInviteAnswerReceived += OnInviteAnswerReceivedHandler;
					AsmodeeManager.Instance.ServerConnection.AcceptInvite(m_InviteGameDetails);
				}
			}
			else if (m_WaitingForGameInvite)
			{
				foreach (var invite in AsmodeeManager.Instance.ServerConnection.RematchGameInviteList)
				{
					if (m_VerifiedGameDetails.Contains(invite.game_id)) continue;

					GameConfigurationData gameConfigData = ByteConverter.ByteArrayToObject<GameConfigurationData>(invite.configuration.data);
					// An invite matches when its configuration says rematch, its configuration
					// name equals the previous game's, and its player list contains the opponent's
					// w_w_w_id. If several match in one pass, the last one is kept.
					if (gameConfigData.IsRematch && invite.configuration.name.Equals(m_Configuration.name)
						&& invite.players.Exists(p => p.w_w_w_id == m_Opponent.DowPlayer.w_w_w_id))

					{
						m_InviteGameDetails = invite;
					}
					m_VerifiedGameDetails.Add(invite.game_id);
				}
			}
		}

		// The coroutine only sets a flag, and the quit runs here. OnNoButtonTrigger therefore
		// always runs from Update, never from inside the coroutine.
		if (m_TimerHasEnded)
		{
			m_TimerHasEnded = false;
			OnNoButtonTrigger();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// The answer handler is removed only when the manager still exists and the server game
		// info is online.
		if (AsmodeeManager.IsInstantiated && AsmodeeManager.Instance.ServerConnection.GameInfo.IsOnline)
			AsmodeeManager.Instance.ServerConnection.OnInviteAnswerReceived -= OnInviteAnswerReceivedHandler;
	}

	public override bool OnBackButtonClick()
	{
		return false;
	}

	/// <summary>
	/// Inviter step after an accepted answer: it swaps this one-shot listener for the game-start
	/// listener before joining, so OnGameStarted is in place when the joined game starts.
	/// </summary>
	private void OnStartedGameListReceived()
	{
		Logger.Log("Received game list, joining match", ELogType.ResultScreen);
		AsmodeeManager.Instance.ServerConnection.GameStartEvent += OnGameStarted;
		AsmodeeManager.Instance.ServerConnection.StartedGameListReceivedEvent -= OnStartedGameListReceived;
		AsmodeeManager.Instance.ServerConnection.JoinGame(m_RematchGameID, string.Empty);
	}

	/// <summary>
	/// Fills the slot matching each player's colour. A player with a DowPlayer shows that name. A
	/// local human shows a localized colour label, and an AI shows its localized name followed by "
	/// - " and the localized AI title. Online, the opponent's slot gets an add-friend button unless
	/// the opponent is already in the friend list.
	/// </summary>
	private void SetPlayers(List<PlayerState> aPlayers, EPlayerColor aWinningColor)
	{
		foreach (var player in aPlayers)
		{
			ResultScreenPlayerSlot slot = null;
			switch (player.PlayerColor)
			{
				case EPlayerColor.Blue:
					slot = BluePlayerSlot;
					break;
				case EPlayerColor.Red:
					slot = RedPlayerSlot;
					break;
			}
			slot.PlayerName.text = player.Player.DowPlayer != null ? player.Player.DowPlayer.name : string.Empty;

			if (player.Player.DowPlayer != null)
				slot.SetPlayerName(player.Player.DowPlayer.name);
			else
			{
				string playerName = player.IsHuman ?
					LocalizationInterface.GetLocalizedText((player.PlayerColor == EPlayerColor.Blue) ? "Menus/ResultBluePlayer" : "Menus/ResultRedPlayer")
					: (player.Player.Agent as OnitamaAIAgent).Settings.AILocalizedName + " - " + LocalizationInterface.GetLocalizedText("Menus/AITitle");

				slot.SetPlayerName(playerName);
			}

			if (m_IsOnline)
			{
				if (player.Player.GUID == ((OnitamaPlayer)m_Opponent).GUID)
				{
					if (!AsmodeeManager.Instance.ServerConnection.FriendList.Exists(f => f.DowPlayer.w_w_w_id == m_Opponent.DowPlayer.w_w_w_id))
					{
						slot.ShowAddFriendButton(m_Opponent.DowPlayer.w_w_w_id);
					}
				}
			}
		}

		SetWinner(aWinningColor);
	}

	/// <summary>
	/// The loser's banner is hidden by setting its alpha to zero, and both slots are told who won.
	/// A colour other than Blue or Red changes nothing.
	/// </summary>
	private void SetWinner(EPlayerColor aWinningColor)
	{
		switch (aWinningColor)
		{
			case EPlayerColor.Blue:
				RedBannerCanvasGroup.alpha = 0;
				BluePlayerSlot.SetGameWinner(true);
				RedPlayerSlot.SetGameWinner(false);
				break;
			case EPlayerColor.Red:
				BlueBannerCanvasGroup.alpha = 0;
				RedPlayerSlot.SetGameWinner(true);
				BluePlayerSlot.SetGameWinner(false);
				break;
		}
	}

	/// <summary>
	/// Remaining time is recomputed every frame from the real-time clock, which game time scaling
	/// does not affect. For example, with m_TimerLife 30 and 12.7 s elapsed, (int)12.7 is 12 and
	/// the display shows 18. Because m_TimerLife is reread on each pass, lowering it while the loop
	/// runs shortens the countdown at once.
	/// </summary>
	private IEnumerator Timer_Coroutine()
	{
		m_TimerStartTime = Time.realtimeSinceStartup;

		int timeRemaining = m_TimerLife;

		RematchTimer.text = timeRemaining.ToString();

		var waitEndOfFrame = new WaitForEndOfFrame();
		while (timeRemaining > 0)
		{
			float timeDifference = Time.realtimeSinceStartup - m_TimerStartTime;
			timeRemaining = Mathf.Max(0, m_TimerLife - (int)timeDifference);
			if (!m_StopTimer)
				RematchTimer.text = timeRemaining.ToString();

			yield return waitEndOfFrame;
		}

		m_TimerHasEnded = true;
	}

	/// <summary>
	/// Runs once per subscription because it unsubscribes first. It plays the end-of-game
	/// transition, shows the loading screen, unloads the gameplay scene and, once unloading
	/// completes, marks the launch as a rematch and loads the scene again additively.
	/// </summary>
	private void OnGameStarted(GameConfigurationData aGameConfigData)
	{
		Logger.Log("Game started event called, Starting match", ELogType.ResultScreen);

		Logger.Log("Received Game Start event", ELogType.ResultScreen);
		AsmodeeManager.Instance.ServerConnection.GameStartEvent -= OnGameStarted;

		ScreenManager.Instance.Transition.TriggerTransition(EScreenTransition.Start_EndOfGameTransition, EScreenTransitionType.Trigger, () =>
		{
			ScreenManager.Instance.HideAllScreens();
			ScreenManager.Instance.ShowScreen(EScreen.LoadingScreen, null);
			ScreenManager.Instance.Transition.TriggerTransition(EScreenTransition.End_EndOfGameTransition);
			SceneManager.Instance.UnloadScene(EScene.OnitamaGameplay, () =>
			{
				((OnitamaGameInfo)AsmodeeManager.Instance.ServerConnection.GameInfo).LaunchMethod = ELaunchMethod.rematch;
				SceneManager.Instance.LoadScene(EScene.OnitamaGameplay, LoadSceneMode.Additive);
			});
		});
	}

	/// <summary>
	/// Only the invitee declines, since the inviter (DowPlayer.id 1) has no incoming invite. It
	/// declines the first invite whose configuration name contains the previous match id and whose
	/// players include the opponent.
	/// </summary>
	private void DeclineInvite()
	{
		// The inviter will be the one with DowPlater.id == 1
		if (m_IsOnline && m_Owner.DowPlayer != null)
		{
			if (m_Owner.DowPlayer.id != 1)
			{
				foreach (var invite in AsmodeeManager.Instance.ServerConnection.RematchGameInviteList)
				{
					if (invite.configuration.name.Contains(m_PastGameID) && invite.players.Exists(p => p.w_w_w_id == m_Opponent.DowPlayer.w_w_w_id))
					{
						AsmodeeManager.Instance.ServerConnection.DeclineInvite(invite);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Answers about any other invitee are ignored. When the answer is an accept, it stores the
	/// game id to join and waits for the started-game list.
	/// </summary>
	public void OnInviteAnswerReceivedHandler(InvitationAnsweredRequest aAnswerRequest)
	{
		if (aAnswerRequest.invitee.w_w_w_id != m_Invitee.DowPlayer.w_w_w_id)
		{
			Logger.Log("Inviter -- Not the invite we are looking for", ELogType.ResultScreen);
			return;
		}

		Logger.Log("Inviter -- Received invitation answer request: inviter was " + (aAnswerRequest.accept ? "ACCEPTED" : "REFUSED"), ELogType.ResultScreen);

		if (aAnswerRequest.accept)
		{
			// Inviter will join if answer was accepted
			Logger.Log("Inviter -- Received invitation answer request: inviter was " + (aAnswerRequest.accept ? "ACCEPTED" : "REFUSED"), ELogType.ResultScreen);
			AsmodeeManager.Instance.ServerConnection.StartedGameListReceivedEvent += OnStartedGameListReceived;
			m_RematchGameID = aAnswerRequest.game_id;
			InfoText.SetTerm("IngameMessage/RematchAcceptedMessage");

			// The rematch is joined: the countdown stops, so it cannot quit to the menu meanwhile.
			StopAllCoroutines();
			RematchTimer.text = string.Empty;
		}
		else
		{
			InfoText.SetTerm("Menus/OpponentDeclinedRematch");
			RematchTimer.text = string.Empty;

			// On a refusal, the countdown is cut to five seconds counted from its original start.
			// With 3 s already elapsed it shows 2, and with 12 s elapsed it ends on the next frame
			// and quits to the menu through Update.
			m_StopTimer = false;
			m_WantOnlineRematch = false;
			m_TimerLife = 5;
		}
	}

	/// <summary>
	/// The inviter rebuilds the server game info from scratch with itself and the opponent,
	/// shuffles the turn order, and creates a game that invites only the opponent's w_w_w_id. The
	/// configuration name is reused so the invitee's scan in Update recognizes the invite.
	/// </summary>
	public void CreateRematchInvite()
	{
		AsmodeeManager.Instance.ServerConnection.OnInviteAnswerReceived += OnInviteAnswerReceivedHandler;

		Logger.Log("Inviter -- Creating game info", ELogType.Online);
		AsmodeeManager.Instance.ServerConnection.GameInfo.Reset();

		AsmodeeManager.Instance.ServerConnection.GameInfo.IsOnline = true;

		AsmodeeManager.Instance.ServerConnection.GameInfo.CreatePlayer(m_Owner.DowPlayer);
		AsmodeeManager.Instance.ServerConnection.GameInfo.CreatePlayer(m_Opponent.DowPlayer, 1);

		var orderingIndices = new List<int>();
		for (int i = 1; i <= AsmodeeManager.Instance.ServerConnection.GameInfo.GetPlayerCount(); i++)
		{
			orderingIndices.Add(i);
		}

		// Indices 1..player count are shuffled, so with two players the order is [1,2] or [2,1] at
		// random. The first of the resulting next players becomes both the current and the proxy
		// local id.
		orderingIndices.Shuffle();
		((OnitamaGameInfo)AsmodeeManager.Instance.ServerConnection.GameInfo).OrderPlayers(orderingIndices.ToArray());

		AsmodeeManager.Instance.ServerConnection.GameInfo.CurrentPlayerLocalId = AsmodeeManager.Instance.ServerConnection.GameInfo.ProxyPlayerLocalId = AsmodeeManager.Instance.ServerConnection.GameInfo.GameState.Base.NextPlayers.First();

		List<EStoreProductId>	usedDLCs = m_ConfigurationData.UsedDLCs.ToList().Select(dlc => (EStoreProductId)dlc).ToList();

		// Here we are using old information based on what we where matched against in the previous game
		((OnitamaGameInfo)AsmodeeManager.Instance.ServerConnection.GameInfo).SetupNewGameInfo(m_UsedDecks, m_SkinSettings);
		AsmodeeManager.Instance.ServerConnection.CreateGame(m_Configuration.name, orderingIndices, 0, 0, m_Configuration.rated, m_Configuration.timeout, usedDLCs, string.Empty, new List<int>() { m_Opponent.DowPlayer.w_w_w_id }, true, false);
	}

	/// <summary>
	/// The two forfeit cases return early. After an opponent forfeit, play goes on: a human
	/// opponent is replaced by a robot, the game is marked offline and the paused flow resumes.
	/// After this client's own forfeit, it quits to the menu.
	/// </summary>
	public void OnYesButtonTrigger()
	{
		// If opponent foreited user now coninues the game
		if (m_HasOpponentForfeited)
		{
			// Hide result screen
			ScreenManager.Instance.HideScreen(this, false);

			// Show settings chat
			((SettingsChatScreen)ScreenManager.Instance.GetScreen(EScreen.SettingsChatScreen)).Options.SetOptionScreen();

			((HUDScreen)ScreenManager.Instance.GetScreen(EScreen.HUDScreen)).HideHUDPanelInfo();

			if (!(m_OpponentPlayerState.Player.Agent is AiAgent))
			{
				AsmodeeManager.Instance.ServerConnection.ReplaceWithRobot(m_OpponentPlayerState.Player.DowPlayer.id, true, false);
				GameManager.Instance.CurrentGame.GameInfo.IsOnline = false;
			}

			// Unpause the game so the AI will run
			GameManager.Instance.CurrentGame.GameFlow.ResumeGame();
			return;
		}
		else if (m_HasForfeited)
		{
			ScreenManager.Instance.HideScreen(this, false);
			GameManager.Instance.CurrentGame.QuitGame(EScreen.MainMenuScreen);
			return;
		}

		Logger.Log("Yes Button Pressed", ELogType.ResultScreen);

		InfoText.SetTerm("Menus/WaitingForRematch");
		AudioInterface.PlaySound("Onitama_Accept Invite");

		if (m_IsOnline)
		{
			// Set up how we want to try and create a game
			YesButton.SetActive(false);
			NoButton.SetActive(false);

			// Only the DowPlayer.id 1 player creates the invite, and only on its first press.
			// Every other case waits as invitee with an empty game state and lets Update find the
			// invite.
			if (!m_WantOnlineRematch && m_Owner.DowPlayer.id == 1)
			{
				Logger.Log("Inviter -- Creating game invite", ELogType.ResultScreen);
				CreateRematchInvite();
			}
			else
			{
				Logger.Log("Invitee -- Waiting for other to create game", ELogType.ResultScreen);

				AsmodeeManager.Instance.ServerConnection.GameInfo.GameState = new OnitamaGameState();
				m_WaitingForGameInvite = true;
			}
			m_WantOnlineRematch = true;
		}
		else
		{
			// Local game -- set up players and start game
			AsmodeeManager.Instance.ServerConnection.GameInfo.Reset();

			((OnitamaGameInfo)AsmodeeManager.Instance.ServerConnection.GameInfo).SetupNewGameInfo(m_UsedDecks, m_SkinSettings);
			if (!m_IsAIGame)
			{
				// Same as before
				AsmodeeManager.Instance.ServerConnection.GameInfo.CreatePlayer(null);
				AsmodeeManager.Instance.ServerConnection.GameInfo.CreatePlayer(null, 1);
			}
			else
			{
				// Start an AI game
				((OnitamaGameInfo)AsmodeeManager.Instance.ServerConnection.GameInfo).AILevel = m_PastAILevel;
				AsmodeeManager.Instance.ServerConnection.GameInfo.CreatePlayer(null);
				AsmodeeManager.Instance.ServerConnection.GameInfo.CreatePlayer(null, 1, EAgentType.AI);
			}

			var orderingIndices = new List<int>();
			for (int i = 1; i <= AsmodeeManager.Instance.ServerConnection.GameInfo.GetPlayerCount(); i++)
			{
				orderingIndices.Add(i);
			}

			orderingIndices.Shuffle();

			Logger.Log("Local game -- Waiting for other to create game", ELogType.ResultScreen);
			// Listen for the start event
			AsmodeeManager.Instance.ServerConnection.GameStartEvent += OnGameStarted;
			AsmodeeManager.Instance.ServerConnection.CreateGame("Single Game", orderingIndices, 0, 1500, false, 900, OnitamaApplicationManager.Instance.Configuration.Settings.GetDLCElementsCopy());
		}
	}

	/// <summary>
	/// Reached from the button or from an expired countdown. It quits to the main menu and then
	/// declines any pending rematch invite.
	/// </summary>
	public void OnNoButtonTrigger()
	{
		// If we forfeited or opponent forfeited we quit the online game
		if (m_HasForfeited || m_HasOpponentForfeited)
		{
			SendAmplitudeEndGameEvent();
		}

		GameManager.Instance.CurrentGame.QuitGame(EScreen.MainMenuScreen);

		AudioInterface.PlaySound("Onitama_Refuse Invite");

		DeclineInvite();
	}

	/// <summary>
	/// Builds the end-of-match analytics payload from values captured in Start. end_reason is
	/// always "game_completed", while win_loss_reason carries the temple, capture or quit reason.
	/// ai_difficulty is added only for offline games against an AI.
	/// </summary>
	private void SendAmplitudeEndGameEvent()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();

		//EVENT PARAMETERS
		dictionary.Add("match_session_id", m_PastGameID);
		dictionary.Add("map_id", "default");
		dictionary.Add("time_active_sec", m_GameTotalTime);
		dictionary.Add("player_count_human", GameManager.Instance.CurrentGame.GameInfo.AmplitudeInfo.PlayerCountHuman.ToString());
		dictionary.Add("player_count_ai", GameManager.Instance.CurrentGame.GameInfo.AmplitudeInfo.PlayerCountAI.ToString());
		dictionary.Add("player_hotleave_count", GameManager.Instance.CurrentGame.PlayerHotleaveCount + 1);
		dictionary.Add("player_playorder", GameManager.Instance.CurrentGame.GameInfo.AmplitudeInfo.PlayOrder.ToString());
		dictionary.Add("end_reason", "game_completed");
		dictionary.Add("player_result", m_IsWinner ? "victory" : "defeat");
		dictionary.Add("is_online", GameManager.Instance.CurrentGame.GameInfo.AmplitudeInfo.IsOnline);
		dictionary.Add("mode", GameManager.Instance.CurrentGame.GameInfo.AmplitudeInfo.Mode);
		dictionary.Add("game_turn", m_MovesCount);
		dictionary.Add("win_loss_reason", m_EndGameReason);
		// Counts are 5 minus the pieces left, so an opponent with 3 pawns remaining gives
		// disciples_captured 2.
		dictionary.Add("disciples_captured", (5 - m_OpponentPlayerState.PlayerPawns.Count));
		dictionary.Add("disciples_lost", (5 - m_OwnPlayerState.PlayerPawns.Count));
		dictionary.Add("skin_id", m_SkinSettings.StoreID.ToString());
		dictionary.Add("card_pack_id", GameManager.Instance.DeckMap.GetDecksUsedString(m_UsedDecks));
		if (!GameManager.Instance.CurrentGame.GameInfo.AmplitudeInfo.IsOnline && m_IsAIGame)
			dictionary.Add("ai_difficulty", GameManager.Instance.CurrentGame.GameInfo.GetAILevel());

		AmplitudeManager.Instance.LogEvent(EAmplitudeEvent.MATCH_STOP, dictionary);
	}
}
