using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AsmodeeNet.Foundation;
using com.zenmerix.async;
using LorvaTor.EltaVio;
using LorvaTor.ScreenModule;
using RentaBex.PlayReal.Game.Domain.GameState.Events;
using RentaBex.PlayReal.Game.Domain.Message;
using RentaBex.PlayReal.Plugin.Domain.GameState;
using UnityEngine;
using GameInfo = LorvaTor.EltaVio.GameInfo;
using Player = LorvaTor.EltaVio.Player;

namespace RentaBex.PlayReal.Plugin.Network
{
	/// <summary>
	/// The game's side of the game server: every game, a local one too, is created, played and
	/// left through it. It holds the current GameInfo, the connected player, the lobby, friend,
	/// ignore and game lists, and raises the server's answers as events on the main thread.
	/// </summary>
	public class ServerConnectionHandler
	{
		private bool m_IsLoggedIn;
		private Action m_OnConnected;
		// The players invited to the game being created (their answer is awaited in its lobby).
		private List<int> m_InvitedPlayersWwwId = new List<int>();
		// The game asked to join, whose report starts it here.
		private long m_JoiningGameId = -1;

		public ServerConnectionHandler(NetworkParameters aNetworkParameters)
		{
			ServerConnection = new AsyncConnection();
			// The game's precompiled protobuf model: it reads and writes the game state payloads.
			ServerConnection.GameDataModel = new SoldeLix();
			Persistence = new ServerPersistence();
			// Virtual call from the constructor, as GameInfo does for its game state: the game
			// decides which GameInfo it plays with, and it is kept for the whole session.
			GameInfo = CreateGameInfo();
		}

		#region Properties

		public AsyncConnection ServerConnection { get; private set; }
		public ServerPersistence Persistence { get; private set; }
		public GameInfo GameInfo { get; private set; }

		/// <summary>
		/// The connected player; null until a server connection gives one.
		/// </summary>
		public Player Player { get; protected set; }

		public bool IsLoggedIn
		{
			get { return m_IsLoggedIn; }
		}

		/// <summary>
		/// The connected player's account id, -1 without one.
		/// </summary>
		public int MyWwwId
		{
			get { return Persistence.ConnectedPlayer == null ? -1 : Persistence.ConnectedPlayer.w_w_w_id; }
		}

		/// <summary>
		/// The connected player's id in the current server game (its seat there), -1 without one.
		/// </summary>
		public int MyLocalId
		{
			get { return Persistence.ConnectedPlayer == null ? -1 : Persistence.ConnectedPlayer.id; }
		}

		public List<Player> FriendList { get; private set; } = new List<Player>();
		public List<Player> IgnoreList { get; private set; } = new List<Player>();
		public List<Player> MainLobbyPlayerList { get; private set; } = new List<Player>();
		public List<GameDetails> GameList { get; private set; } = new List<GameDetails>();
		public List<GameDetails> RematchGameInviteList { get; private set; } = new List<GameDetails>();
		public List<StatusReport> StartedGamesList { get; private set; } = new List<StatusReport>();
		public List<StatusReport> StartedAndJoinableGameList { get; private set; } = new List<StatusReport>();

		#endregion

		#region Events

		public event Action<GameConfigurationData> GameStartEvent;
		public event Action GameListReceivedEvent;
		public event Action StartedGameListReceivedEvent;
		public event Action GameAbortedEvent;
		public event Action FriendListReceivedEvent;
		public event Action IgnoreListReceivedEvent;
		public event Action OnMainLobbyEnteredEvent;
		public event Action OnDuplicateSessionErrorEvent;
		public event Action LoginSuccessEvent;
		public event Action LoginFailEvent;
		public event Action<bool> OnLoginStatusChanged;
		public event Action<long> OnGameOutcomeConfirmationSent;
		public event Action<Player> OnUpdatePlayerPresence;
		public event Action<Player> FriendAddedEvent;
		public event Action<Player> FriendRemovedEvent;
		public event Action<Player> IgnoreAddedEvent;
		public event Action<Player> IgnoreRemovedEvent;
		public event Action<Player> PlayerInMainLobbyAdded;
		public event Action<Player> PlayerInMainLobbyRemoved;
		public event Action<Player> PlayerInMainLobbyReplaced;
		public event Action<ChatHistoryEntry, bool> ChatMessageReceivedEvent;
		public event Action<ClientChatBlockedRequest> ChatBlockedEvent;
		public event Action<InvitationAnsweredRequest> OnInviteAnswerReceived;
		public event Action<GameDetails> OnInviteGameDetailsReceivedForInviter;
		public event Action<LobbyJoinDeniedRequest> OnJoinGameDenied;
		public event Action<GameForfeitedRequest> PlayerForfeitedEvent;

		#endregion

		#region Connection

		/// <summary>
		/// Pumped every frame by AsmodeeManager: runs down the clock of the player to play.
		/// </summary>
		public void Update()
		{
			GameInfo.UpdateCurrentPlayerClock();
		}

		/// <summary>
		/// Called once the account sign-in succeeded: connects to the game server as that account;
		/// aOnConnected runs when the server side is connected too.
		/// </summary>
		public void Connect(Action aOnConnected)
		{
			m_OnConnected = aOnConnected;
			ServerConnection.AsyncConnectedEvent -= OnServerConnected;
			ServerConnection.AsyncConnectedEvent += OnServerConnected;
			ServerConnection.AsyncConnectionErrorEvent -= OnServerConnectionError;
			ServerConnection.AsyncConnectionErrorEvent += OnServerConnectionError;
			ServerConnection.RequestReceivedEvent -= OnRequestReceived;
			ServerConnection.RequestReceivedEvent += OnRequestReceived;
			ServerConnection.Connect();
		}

		/// <summary>
		/// The server knows the player of the signed-in account: it becomes the connected player,
		/// whose ranks are fetched for the profile.
		/// </summary>
		private void OnServerConnected(AsyncConnectedRequest aRequest)
		{
			// Connected again after a pause, the player keeps his seat in the game being played.
			if (Persistence.ConnectedPlayer == null || Persistence.ConnectedPlayer.w_w_w_id != ServerConnection.Player.w_w_w_id)
				Persistence.ConnectedPlayer = ServerConnection.Player;
			OnitamaPlayer lPlayer = new OnitamaPlayer(ServerConnection.Player, EPlayerPresence.Present);
			Player = lPlayer;
			AsmodeeManager.Instance.RestApi.GetUserRankInfo(MyWwwId, aRank => lPlayer.RankInfo = aRank);
			m_IsLoggedIn = true;
			ServerConnection.EnterLobby();
			ServerConnection.GetStartedGames();

			if (LoginSuccessEvent != null)
				LoginSuccessEvent();
			if (OnLoginStatusChanged != null)
				OnLoginStatusChanged(true);
			Action lOnConnected = m_OnConnected;
			m_OnConnected = null;
			if (lOnConnected != null)
				lOnConnected();
		}

		private void OnServerConnectionError(AsyncConnectionErrorRequest aRequest)
		{
			m_OnConnected = null;
			if (LoginFailEvent != null)
				LoginFailEvent();
		}

		public void Disconnect()
		{
			bool lWasLoggedIn = m_IsLoggedIn;
			m_IsLoggedIn = false;
			m_OnConnected = null;
			ServerConnection.Disconnect();
			Persistence.ConnectedPlayer = null;
			Persistence.CurrentGameDetails = null;
			Player = null;
			FriendList.Clear();
			IgnoreList.Clear();
			MainLobbyPlayerList.Clear();
			GameList.Clear();
			StartedGamesList.Clear();
			StartedAndJoinableGameList.Clear();

			if (lWasLoggedIn && OnLoginStatusChanged != null)
				OnLoginStatusChanged(false);
		}

		#endregion

		#region Games

		/// <summary>
		/// Creates a game with the players already seated in GameInfo, aPlayerOrder giving the turn
		/// order by local id; GameStartEvent is raised once it starts. The returned data is the one
		/// stored in the game configuration.
		/// </summary>
		public GameConfigurationData CreateGame(string aName, List<int> aPlayerOrder, int aMinKarma, int aMinRank, bool aRated, int aTimeout, List<EStoreProductId> aDLCs, string aPassword = "", List<int> aInvitedPlayersWwwId = null, bool aIsRematch = false, bool aUnknown = false)
		{
			if (GameInfo.IsOnline)
			{
				// The game's own data travels in the configuration: the dealt cards, the turn order
				// (by player id, the seat in the server game) and the decks.
				GameConfigurationData lOnlineData = new GameConfigurationData
				{
					GameInfoData = GameInfo.GetGameInfoByteData(),
					PlayerOrder = aPlayerOrder.ToArray(),
					IsRematch = aIsRematch,
					Priority = DateTime.UtcNow.Ticks,
					UseBaseDeck = OnitamaApplicationManager.Instance.Configuration.Settings.UseBaseDeck,
					UsedDLCs = aDLCs == null ? new int[0] : aDLCs.Select(d => (int)d).ToArray()
				};
				m_InvitedPlayersWwwId = aInvitedPlayersWwwId == null ? new List<int>() : new List<int>(aInvitedPlayersWwwId);
				ServerConnection.CreateGame(new GameConfiguration
				{
					name = aName,
					timeout = aTimeout,
					min_karma = aMinKarma,
					min_rankscore = aMinRank,
					rated = aRated,
					max_players = aPlayerOrder.Count,
					first_player = aPlayerOrder[0],
					data = ByteConverter.ObjectToByteArray(lOnlineData)
				}, m_InvitedPlayersWwwId);
				return lOnlineData;
			}

			// Offline the game starts at once, the first player of the order playing for himself.
			// A saved game (ReloadingGame) gets its moves back from the LocalSave when the
			// gameplay scene starts.
			GameInfo.GameState.Base.NextPlayers = new List<int>(aPlayerOrder);
			GameInfo.CurrentPlayerLocalId = GameInfo.ProxyPlayerLocalId = aPlayerOrder[0];
			GameInfo.GameID = DateTime.UtcNow.Ticks;
			GameConfigurationData lData = new GameConfigurationData
			{
				PlayerOrder = aPlayerOrder.ToArray(),
				UsedDLCs = aDLCs == null ? new int[0] : aDLCs.Select(d => (int)d).ToArray()
			};
			if (GameStartEvent != null)
				GameStartEvent(lData);
			return lData;
		}

		public void JoinGame(long aGameId, string aPassword = "")
		{
			m_JoiningGameId = aGameId;
			ServerConnection.JoinGame(aGameId);
		}

		/// <summary>
		/// Leaves the server game being played or waited for (a game not started yet is closed);
		/// offline no server game is joined, so there is nothing to leave.
		/// </summary>
		public void LeaveGame(bool aCancel = false, bool aCanceledByPlayer = false)
		{
			if (Persistence.CurrentGameDetails == null)
				return;
			ServerConnection.LeaveGame(Persistence.CurrentGameDetails.game_id);
			Persistence.CurrentGameDetails = null;
		}

		/// <summary>
		/// Online the game is left; offline a finished game has nobody to tell.
		/// </summary>
		public void AbortGame()
		{
			if (GameInfo.IsOnline)
				LeaveGame(true);
		}

		public void ForfeitGame(long aGameId)
		{
			ServerConnection.ForfeitGame(aGameId);
		}

		/// <summary>
		/// Ends the local player's turn once its move was added to the game state. Offline nobody
		/// else does it, so the next player in the turn order gets the turn, playing for himself.
		/// </summary>
		public void EndTurn()
		{
			// The player to play leads NextPlayers (GameFlow cycles it on each PlayerChange).
			List<int> lNextPlayers = GameInfo.GameState.Base.NextPlayers;
			int lNextId = lNextPlayers[1 % lNextPlayers.Count];
			GameInfo.GameState.AddEvent(new PlayerChange(lNextId, lNextId), false);

			// Online the server gets the state with the turn change, the next player leading NextPlayers
			// there as in the list it is given (GameFlow's cycle to him then changes nothing), and passes the turn on.
			if (GameInfo.IsOnline)
			{
				GameInfo.CyclePlayers(lNextId);
				ServerConnection.SendGameData(GameInfo.GameID, GameStateData(), GameInfo.GameState.Base.NextPlayers);
			}
		}

		public void GameOver(GameInfo aGameInfo, List<Tuple<int, int>> aOutcome)
		{
			ServerConnection.GameOver(aGameInfo.GameID, aOutcome);
		}

		public void SendMessage(MessageType aType, List<int> aRecipientsWwwId)
		{
			// The server keeps the game state and hands it to the other players.
			ServerConnection.SendGameData(GameInfo.GameID, GameStateData(), null);
		}

		/// <summary>
		/// Accepted, the player is seated in the invitation's game, which then starts: the started games come, among
		/// which the accepting screens find it to join it.
		/// </summary>
		public void AcceptInvite(GameDetails aGame)
		{
			RematchGameInviteList.RemoveAll(g => g.game_id == aGame.game_id);
			ServerConnection.AnswerInvitation(aGame.game_id, true);
		}

		public void DeclineInvite(GameDetails aGame)
		{
			RematchGameInviteList.RemoveAll(g => g.game_id == aGame.game_id);
			ServerConnection.AnswerInvitation(aGame.game_id, false);
		}

		/// <summary>
		/// The player with server id aPlayerId (one who left the game) is played by the AI from now on.
		/// </summary>
		public void ReplaceWithRobot(int aPlayerId, bool aFirst, bool aSecond)
		{
			Player lPlayer = GameInfo.GetPlayerWithLocalId(aPlayerId);
			GameInfo.AddPlayer(lPlayer, GameInfo.GetPlayerPosWithWwwId(lPlayer.DowPlayer.w_w_w_id), EAgentType.AI);
		}

		/// <summary>
		/// True while a server game is joined.
		/// </summary>
		public bool IsInGame()
		{
			return Persistence.CurrentGameDetails != null;
		}

		public bool IsStartedGame(long aGameId)
		{
			return StartedGamesList.Exists(g => g.game_id == aGameId);
		}

		/// <summary>
		/// Asks for the player's started games and the open games (the quick match searches among these).
		/// </summary>
		public void GetStartedGameList()
		{
			ServerConnection.GetStartedGames();
			ServerConnection.GetGameList();
		}

		/// <summary>
		/// The number of games that can be resumed, leaving out aCurrentGameId (-1 for none).
		/// </summary>
		public int GetStartedGameCount(long aCurrentGameId)
		{
			return StartedAndJoinableGameList.Count(g => g.game_id != aCurrentGameId);
		}

		protected virtual GameInfo CreateGameInfo()
		{
			return new GameInfo();
		}

		#endregion

		#region Friends, ignore list and chat

		public void AddFriend(int aWwwId)
		{
			ServerConnection.AddBuddy(aWwwId);
		}

		public void RemoveFriend(int aWwwId)
		{
			ServerConnection.RemoveBuddy(aWwwId);
		}

		public void AddIgnore(int aWwwId)
		{
			ServerConnection.AddIgnore(aWwwId);
		}

		public void RemoveIgnore(int aWwwId)
		{
			ServerConnection.RemoveIgnore(aWwwId);
		}

		public void GetFriendList()
		{
			ServerConnection.GetBuddyList();
		}

		public void GetIgnoreList()
		{
			ServerConnection.GetIgnoreList();
		}

		public void GetLobbyChatMessageHistory()
		{
			// Offline there is no lobby, so no history to ask for.
			if (!m_IsLoggedIn)
				return;
			ServerConnection.GetChatHistory(AsyncConnection.LOBBY_CHAT);
		}

		public void GetGameChatMessageHistory(long aGameId)
		{
			ServerConnection.GetChatHistory(aGameId);
		}

		public void SendLobbyChatMessage(string aMsg)
		{
			ServerConnection.SendChat(AsyncConnection.LOBBY_CHAT, aMsg);
		}

		public void SendGameChatMessage(string aMsg)
		{
			ServerConnection.SendChat(Persistence.CurrentGameDetails.game_id, aMsg);
		}

		#endregion

		#region The server's requests

		/// <summary>
		/// The game state as it travels: GameStateBase written with the game's model.
		/// </summary>
		private byte[] GameStateData()
		{
			using (MemoryStream lStream = new MemoryStream())
			{
				ServerConnection.GameDataModel.Serialize(lStream, GameInfo.GameState.Base);
				return lStream.ToArray();
			}
		}

		/// <summary>
		/// The chat shown: the game's while an online game is played, else the main lobby's.
		/// </summary>
		private long CurrentChatId
		{
			get
			{
				bool lInGame = GameManager.IsInstantiated && GameManager.Instance.CurrentGame != null && GameInfo.IsOnline && Persistence.CurrentGameDetails != null;
				return lInGame ? Persistence.CurrentGameDetails.game_id : AsyncConnection.LOBBY_CHAT;
			}
		}

		private Player PlayerOf(com.zenmerix.Player aPlayer)
		{
			bool lInLobby = MainLobbyPlayerList.Exists(p => p.DowPlayer.w_w_w_id == aPlayer.w_w_w_id);
			return new Player(aPlayer, lInLobby ? EPlayerPresence.Present : EPlayerPresence.Absent);
		}

		private static void Raise(Action aEvent)
		{
			if (aEvent != null)
				aEvent();
		}

		/// <summary>
		/// Adds (or removes) aPlayer in aList and raises aEvent with it.
		/// </summary>
		private void Change(List<Player> aList, com.zenmerix.Player aPlayer, bool aAdd, Action<Player> aEvent)
		{
			Player lPlayer = aList.Find(p => p.DowPlayer.w_w_w_id == aPlayer.w_w_w_id) ?? PlayerOf(aPlayer);
			aList.Remove(lPlayer);
			if (aAdd)
				aList.Add(lPlayer);
			if (aEvent != null)
				aEvent(lPlayer);
		}

		private void OnRequestReceived(object aRequest)
		{
			if (aRequest is LobbyEnteredRequest)
			{
				MainLobbyPlayerList.Clear();
				MainLobbyPlayerList.AddRange(((LobbyEnteredRequest)aRequest).players.Select(p => new Player(p, EPlayerPresence.Present)));
				Raise(OnMainLobbyEnteredEvent);
				GetLobbyChatMessageHistory();
			}
			else if (aRequest is LobbyNewPlayerRequest)
				Change(MainLobbyPlayerList, ((LobbyNewPlayerRequest)aRequest).player, true, PlayerInMainLobbyAdded);
			else if (aRequest is GameList)
			{
				GameList = ((GameList)aRequest).games;
				Raise(GameListReceivedEvent);
			}
			else if (aRequest is LobbyGameCreatedRequest)
			{
				// The game waited for in the lobby: its id is the game info's from now on.
				GameDetails lGame = ((LobbyGameCreatedRequest)aRequest).game;
				Persistence.CurrentGameDetails = lGame;
				GameInfo.SetGameInfo(lGame.configuration, lGame.game_id);
				if (m_InvitedPlayersWwwId.Count > 0 && OnInviteGameDetailsReceivedForInviter != null)
					OnInviteGameDetailsReceivedForInviter(lGame);
			}
			else if (aRequest is InvitationRequest)
			{
				// A rematch invitation waits for the result screen; another one is shown to be accepted or declined.
				GameDetails lGame = ((InvitationRequest)aRequest).game;
				if (ByteConverter.ByteArrayToObject<GameConfigurationData>(lGame.configuration.data).IsRematch)
					RematchGameInviteList.Add(lGame);
				else
					((JoinGameScreen)ScreenManager.Instance.ShowScreen(EScreen.JoinGameScreen)).Initialize(lGame);
			}
			else if (aRequest is InvitationAnsweredRequest)
			{
				if (OnInviteAnswerReceived != null)
					OnInviteAnswerReceived((InvitationAnsweredRequest)aRequest);
			}
			else if (aRequest is LobbyJoinDeniedRequest)
			{
				if (OnJoinGameDenied != null)
					OnJoinGameDenied((LobbyJoinDeniedRequest)aRequest);
			}
			else if (aRequest is GameStatusReportRequest)
			{
				OnStatusReport(((GameStatusReportRequest)aRequest).report);
			}
			else if (aRequest is WaitingMessagesRequest)
			{
				StartedGamesList = ((WaitingMessagesRequest)aRequest).games;
				StartedAndJoinableGameList = new List<StatusReport>(StartedGamesList);
				Raise(StartedGameListReceivedEvent);
			}
			else if (aRequest is PlayerPresenceUpdateRequest)
				OnPresenceUpdate((PlayerPresenceUpdateRequest)aRequest);
			else if (aRequest is GameForfeitedRequest)
			{
				OnGameForfeited((GameForfeitedRequest)aRequest);
			}
			else if (aRequest is GameOutcomeConfirmationRequest)
			{
				StartedGamesList.RemoveAll(g => g.game_id == ((GameOutcomeConfirmationRequest)aRequest).game_id);
				StartedAndJoinableGameList.RemoveAll(g => g.game_id == ((GameOutcomeConfirmationRequest)aRequest).game_id);
				if (OnGameOutcomeConfirmationSent != null)
					OnGameOutcomeConfirmationSent(((GameOutcomeConfirmationRequest)aRequest).game_id);
			}
			else if (aRequest is AsyncBuddyListContentRequest)
			{
				FriendList = ((AsyncBuddyListContentRequest)aRequest).players.Select(PlayerOf).ToList();
				Raise(FriendListReceivedEvent);
			}
			else if (aRequest is AsyncIgnoreListContentRequest)
			{
				IgnoreList = ((AsyncIgnoreListContentRequest)aRequest).players.Select(PlayerOf).ToList();
				Raise(IgnoreListReceivedEvent);
			}
			else if (aRequest is AsyncBuddyAddedRequest)
				Change(FriendList, ((AsyncBuddyAddedRequest)aRequest).player, true, FriendAddedEvent);
			else if (aRequest is AsyncBuddyRemovedRequest)
				Change(FriendList, ((AsyncBuddyRemovedRequest)aRequest).player, false, FriendRemovedEvent);
			else if (aRequest is AsyncIgnoreAddedRequest)
				Change(IgnoreList, ((AsyncIgnoreAddedRequest)aRequest).player, true, IgnoreAddedEvent);
			else if (aRequest is AsyncIgnoreRemovedRequest)
				Change(IgnoreList, ((AsyncIgnoreRemovedRequest)aRequest).player, false, IgnoreRemovedEvent);
			else if (aRequest is KickRequest)
			{
				// The account signed in on another device, which ends this session.
				Raise(OnDuplicateSessionErrorEvent);
			}
			else if (aRequest is MulticastChatRequest)
			{
				MulticastChatRequest lChat = (MulticastChatRequest)aRequest;
				if (lChat.game_id == CurrentChatId && ChatMessageReceivedEvent != null)
					ChatMessageReceivedEvent(lChat.entry, true);
			}
			else if (aRequest is ClientChatHistoryRequest)
			{
				ClientChatHistoryRequest lHistory = (ClientChatHistoryRequest)aRequest;
				foreach (ChatHistoryEntry lEntry in lHistory.entries.Where(e => lHistory.game_id == CurrentChatId && ChatMessageReceivedEvent != null))
					ChatMessageReceivedEvent(lEntry, false);
			}
		}

		/// <summary>
		/// A game created or joined here starts (joining the game being played starts it again): its
		/// players are seated from the report and the screen that waits for it takes over. A report of
		/// the game being played brings the other players' moves: the events the game state has not
		/// got yet are queued for GameFlow.
		/// </summary>
		private void OnStatusReport(StatusReport aReport)
		{
			StartedGamesList.RemoveAll(g => g.game_id == aReport.game_id);
			StartedGamesList.Add(aReport);
			StartedAndJoinableGameList.RemoveAll(g => g.game_id == aReport.game_id);
			StartedAndJoinableGameList.Add(aReport);
			bool lIsCurrent = Persistence.CurrentGameDetails != null && Persistence.CurrentGameDetails.game_id == aReport.game_id;
			if (lIsCurrent && Persistence.CurrentGameDetails is StatusReport && m_JoiningGameId != aReport.game_id)
			{
				Persistence.CurrentGameDetails = aReport;
				if (aReport.data != null)
				{
					GameStateBase lState = (GameStateBase)ServerConnection.GameDataModel.Deserialize(new MemoryStream(aReport.data), new GameStateBase(), typeof(GameStateBase));
					List<IEvent> lEvents = GameInfo.GameState.Base.Events;
					lEvents.AddRange(lState.Events.Skip(lEvents.Count));
				}
			}
			else if (lIsCurrent || m_JoiningGameId == aReport.game_id)
			{
				m_JoiningGameId = -1;
				Persistence.CurrentGameDetails = aReport;
				GameConfigurationData lData = ByteConverter.ByteArrayToObject<GameConfigurationData>(aReport.configuration.data);
				LoadGame(aReport, lData);
				// A game with moves already (one resumed) replays them first.
				GameInfo.ReloadingGame = aReport.data != null;
				GameInfo.SetGameInfo(aReport.configuration, aReport.game_id);
				if (GameStartEvent != null)
					GameStartEvent(lData);
			}
			else
				return;
			foreach (StatusReport.PlayerClock lClock in aReport.clock)
				GameInfo.GetPlayerWithLocalId(lClock.player_id).Clock = lClock.clock;
		}

		/// <summary>
		/// A player of the game being played comes to it or leaves it.
		/// </summary>
		private void OnPresenceUpdate(PlayerPresenceUpdateRequest aRequest)
		{
			if (Persistence.CurrentGameDetails == null || Persistence.CurrentGameDetails.game_id != aRequest.game_id)
				return;
			Player lPlayer = GameInfo.GetPlayerWithLocalId(aRequest.player_id);
			lPlayer.Presence = aRequest.in_game ? EPlayerPresence.InGame : EPlayerPresence.Absent;
			if (OnUpdatePlayerPresence != null)
				OnUpdatePlayerPresence(lPlayer);
		}

		/// <summary>
		/// Seats the players of a game that starts, or is resumed, from its report; aData is the game's own data.
		/// </summary>
		protected virtual void LoadGame(StatusReport aReport, GameConfigurationData aData)
		{
			GameInfo.LoadGame(aReport);
		}

		/// <summary>
		/// A player of the game being played gave up: the connected one (the game is aborted here and
		/// goes offline) or the other one (the game pauses, and GameFlow reports the win).
		/// </summary>
		private void OnGameForfeited(GameForfeitedRequest aRequest)
		{
			StartedGamesList.RemoveAll(g => g.game_id == aRequest.game_id);
			StartedAndJoinableGameList.RemoveAll(g => g.game_id == aRequest.game_id);
			if (Persistence.CurrentGameDetails == null || Persistence.CurrentGameDetails.game_id != aRequest.game_id)
				return;
			bool lIsMe = aRequest.player_id == MyLocalId;
			if (lIsMe)
				GameInfo.MePlayerHasForfeited = true;
			else
				GameInfo.OtherPlayerHasForfeited = true;
			if (PlayerForfeitedEvent != null)
				PlayerForfeitedEvent(aRequest);
			if (lIsMe)
			{
				Persistence.CurrentGameDetails = null;
				Raise(GameAbortedEvent);
			}
			else if (GameManager.IsInstantiated && GameManager.Instance.CurrentGame != null && GameManager.Instance.CurrentGame.GameFlow != null)
				GameManager.Instance.CurrentGame.GameFlow.PauseGame();
		}

		#endregion

		#region Avatars

		/// <summary>
		/// Sets the avatar of the game's player that holds aPlayer; the default avatar needs no
		/// picture (Player.Avatar falls back to it).
		/// </summary>
		public void FetchPlayerAvatar(com.zenmerix.Player aPlayer)
		{
			if (aPlayer.avatar == null || aPlayer.avatar.image == PlayerProfileScreen.DEFAULT_AVATAR_NAME)
				return;
			FetchPlayerAvatar(aPlayer.avatar.image, aPlayer.w_w_w_id, aSprite =>
			{
				Player lPlayer = GameInfo.GetPlayerWithWwwId(aPlayer.w_w_w_id);
				if (lPlayer != null)
					lPlayer.Avatar = aSprite;
			});
		}

		/// <summary>
		/// Gives aCallback the avatar at aAvatarUrl: pictures are art, so a blank sprite named
		/// after the picture, and nothing is downloaded.
		/// </summary>
		public void FetchPlayerAvatar(string aAvatarUrl, int aUserId, Action<Sprite> aCallback)
		{
			aCallback(new Sprite { name = aAvatarUrl.Substring(aAvatarUrl.LastIndexOf('/') + 1) });
		}

		#endregion
	}
}
