// Stands in for the network SDK's async client and, behind it, the game server (in process, state in memory).
using System;
using System.Collections.Generic;
using System.Linq;
using AsmodeeNet.Foundation;
using ProtoBuf.Meta;

namespace com.zenmerix.async
{
	/// <summary>
	/// Connection states in the order a connection goes through them; callers compare them with &lt; and &gt;=.
	/// </summary>
	public enum ConnectionState
	{
		NotInitialized,
		Disconnected,
		CheckingClientVersion,
		Connected
	}

	/// <summary>
	/// Client of the game server, which runs in this process for the one player here: the lobby, its games, buddy
	/// and ignore lists, chat and clocks are kept in memory for as long as the program runs. Each request is
	/// answered on the next frame, as the server's requests to this client (RequestReceivedEvent). Nobody else is
	/// online; a test may add an opponent (the internal members at the end).
	/// </summary>
	public class AsyncConnection
	{
		public ConnectionState ConnectionState = ConnectionState.NotInitialized;

		/// <summary>
		/// The player connected as (w_w_w_id: the account's user id); null while not connected.
		/// </summary>
		public Player Player { get; private set; }

		/// <summary>
		/// Model that reads and writes the game's own data (set by the game's connection handler).
		/// </summary>
		public TypeModel GameDataModel;

		public event Action<AsyncConnectedRequest> AsyncConnectedEvent;
		public event Action<AsyncConnectionErrorRequest> AsyncConnectionErrorEvent;
		public event Action<ClocksStatusRequest> ClocksStatusEvent;

		/// <summary>
		/// The server's other requests to this client: LobbyEnteredRequest, LobbyNewPlayerRequest (a player came online),
		/// GameList, LobbyGameCreatedRequest, LobbyJoinDeniedRequest, GameStatusReportRequest (a game started or changed),
		/// WaitingMessagesRequest (the started games), InvitationRequest, InvitationAnsweredRequest, GameForfeitedRequest,
		/// GameOutcomeConfirmationRequest, PlayerPresenceUpdateRequest (a player came to or left a game), the buddy and
		/// ignore requests, MulticastChatRequest, ClientChatHistoryRequest, and KickRequest (the account signed in
		/// elsewhere; the connection is then closed).
		/// </summary>
		public event Action<object> RequestReceivedEvent;

		/// <summary>Chat history key of the main lobby; a game's chat is keyed by its game id.</summary>
		public const long LOBBY_CHAT = 0;

		// Games open (waiting for players) or started; a game leaves the list when it ends.
		private readonly List<StatusReport> m_Games = new List<StatusReport>();
		private readonly Dictionary<long, List<ChatHistoryEntry>> m_Chats = new Dictionary<long, List<ChatHistoryEntry>>();
		private readonly Dictionary<int, List<Player>> m_Buddies = new Dictionary<int, List<Player>>();
		private readonly Dictionary<int, List<Player>> m_Ignored = new Dictionary<int, List<Player>>();
		// When the player to play got the turn, to run down his clock: the server's time is the program's (seconds since
		// it started, UnityEngine.Time.realtimeSinceStartup), so that waiting in the program runs the clocks down.
		private readonly Dictionary<long, float> m_TurnStart = new Dictionary<long, float>();
		// The players invited to a game, by game id; such a game is not listed.
		private readonly Dictionary<long, List<int>> m_Invitees = new Dictionary<long, List<int>>();
		private long m_NextGameId = 1;

		/// <summary>
		/// Connects as the account signed in to the account service (its session stands for the sign-in token). The
		/// server answers on the next frame: Connected and AsyncConnectedEvent, or, with nobody signed in, Disconnected
		/// and AsyncConnectionErrorEvent.
		/// </summary>
		public void Connect()
		{
			ConnectionState = ConnectionState.CheckingClientVersion;
			CoreApplication.Post(() =>
			{
				if (ConnectionState != ConnectionState.CheckingClientVersion)
				{
					return;
				}
				Account lAccount = Accounts.Load().SignedIn;
				if (lAccount == null)
				{
					ConnectionState = ConnectionState.Disconnected;
					if (AsyncConnectionErrorEvent != null)
					{
						AsyncConnectionErrorEvent(new AsyncConnectionErrorRequest());
					}
					return;
				}
				ConnectionState = ConnectionState.Connected;
				Player = PlayerOf(lAccount);
				if (AsyncConnectedEvent != null)
				{
					AsyncConnectedEvent(new AsyncConnectedRequest());
				}
			});
		}

		public void Disconnect()
		{
			ConnectionState = ConnectionState.Disconnected;
			Player = null;
		}

		/// <summary>
		/// Connects again (see Connect); returns true because a connection was started.
		/// </summary>
		public bool Reconnect()
		{
			Connect();
			return true;
		}

		/// <summary>
		/// Asks for the clocks of game aGameId, in the order of its players: ClocksStatusEvent.
		/// </summary>
		public void GetClocksRequest(long aGameId)
		{
			StatusReport lGame = m_Games.Find(g => g.game_id == aGameId);
			if (lGame == null)
			{
				return;
			}
			RunClock(lGame);
			ClocksStatusRequest lClocks = new ClocksStatusRequest { clock = lGame.clock };
			CoreApplication.Post(() =>
			{
				if (ClocksStatusEvent != null)
				{
					ClocksStatusEvent(Copy(lClocks));
				}
			});
		}

		#region Lobby and games

		/// <summary>
		/// Enters the main lobby: its players, the open games, the buddy and ignore lists.
		/// </summary>
		public void EnterLobby()
		{
			Send(Player.w_w_w_id, new LobbyEnteredRequest { players = new List<Player> { Player }.Concat(m_Opponents).ToList() });
			GetGameList();
			GetBuddyList();
			GetIgnoreList();
		}

		/// <summary>
		/// Opens a game seating the connected player as player 1; it starts once max_players have joined. Invited
		/// players (by w_w_w_id) get an InvitationRequest, and the game is not listed.
		/// </summary>
		public void CreateGame(GameConfiguration aConfiguration, List<int> aInvitees = null)
		{
			StatusReport lGame = Open(Player, aConfiguration, aInvitees);
			Send(Player.w_w_w_id, new LobbyGameCreatedRequest { game = DetailsOf(lGame) });
			Send(Player.w_w_w_id, GameListOf());
		}

		/// <summary>
		/// Answers an invitation to game aGameId: the game's players and the connected player get an
		/// InvitationAnsweredRequest; accepted, the connected player is seated (see Seat).
		/// </summary>
		public void AnswerInvitation(long aGameId, bool aAccept)
		{
			Answer(Player, aGameId, aAccept);
		}

		/// <summary>
		/// Joins an open game, or rejoins a started one of the connected player (its report comes again, clocks run to now).
		/// </summary>
		public void JoinGame(long aGameId)
		{
			StatusReport lGame = m_Games.Find(g => g.game_id == aGameId);
			if (lGame != null && lGame.players.Exists(p => p.w_w_w_id == Player.w_w_w_id))
			{
				if (lGame.players.Count == lGame.configuration.max_players)
				{
					RunClock(lGame);
					Send(Player.w_w_w_id, new GameStatusReportRequest { report = lGame });
				}
			}
			else if (lGame == null || lGame.players.Count >= lGame.configuration.max_players)
			{
				LobbyJoinDeniedRequest.JoinError lCause = lGame == null ? LobbyJoinDeniedRequest.JoinError.GAME_NOT_FOUND : LobbyJoinDeniedRequest.JoinError.GAME_FULL;
				Send(Player.w_w_w_id, new LobbyJoinDeniedRequest { game_id = aGameId, cause = lCause });
			}
			else
			{
				Seat(lGame, Player);
			}
		}

		/// <summary>
		/// Leaving a game that has not started closes it; a started game keeps its seat for a later return.
		/// </summary>
		public void LeaveGame(long aGameId)
		{
			StatusReport lGame = m_Games.Find(g => g.game_id == aGameId);
			if (lGame != null && lGame.players.Count < lGame.configuration.max_players)
			{
				m_Games.Remove(lGame);
				Send(Player.w_w_w_id, GameListOf());
			}
		}

		/// <summary>
		/// The open games: GameList.
		/// </summary>
		public void GetGameList()
		{
			Send(Player.w_w_w_id, GameListOf());
		}

		/// <summary>
		/// The started games of the connected player: WaitingMessagesRequest.
		/// </summary>
		public void GetStartedGames()
		{
			Send(Player.w_w_w_id, StartedGamesOf(Player.w_w_w_id));
		}

		/// <summary>
		/// Stores the game's data as the connected player wrote it; aNextPlayerIds, when given, passes the turn
		/// to its first player. The other players get the new report.
		/// </summary>
		public void SendGameData(long aGameId, byte[] aData, List<int> aNextPlayerIds)
		{
			Commit(Player.w_w_w_id, aGameId, aData, aNextPlayerIds);
		}

		/// <summary>
		/// The connected player gives up: the game ends and every player of it is told.
		/// </summary>
		public void ForfeitGame(long aGameId)
		{
			StatusReport lGame = m_Games.Find(g => g.game_id == aGameId);
			if (lGame == null)
			{
				return;
			}
			m_Games.Remove(lGame);
			GameForfeitedRequest lForfeit = new GameForfeitedRequest { game_id = aGameId, player_id = lGame.players.First(p => p.w_w_w_id == Player.w_w_w_id).id };
			foreach (Player lPlayer in lGame.players)
			{
				Send(lPlayer.w_w_w_id, lForfeit);
			}
		}

		/// <summary>
		/// The game's outcome as the winner's client reports it, each player's id in the game with his place (1 the
		/// first): the game ends and is counted on its players' accounts (see Count); the outcome is confirmed.
		/// </summary>
		public void GameOver(long aGameId, List<Tuple<int, int>> aOutcome)
		{
			StatusReport lGame = m_Games.Find(g => g.game_id == aGameId);
			if (lGame != null)
			{
				Count(lGame, aOutcome);
			}
			m_Games.RemoveAll(g => g.game_id == aGameId);
			Send(Player.w_w_w_id, new GameOutcomeConfirmationRequest { game_id = aGameId });
		}

		#endregion

		#region Buddies, ignore list and chat

		public void AddBuddy(int aWwwId)
		{
			Manage(m_Buddies, aWwwId, true, p => new AsyncBuddyAddedRequest { player = p });
		}

		public void RemoveBuddy(int aWwwId)
		{
			Manage(m_Buddies, aWwwId, false, p => new AsyncBuddyRemovedRequest { player = p });
		}

		public void AddIgnore(int aWwwId)
		{
			Manage(m_Ignored, aWwwId, true, p => new AsyncIgnoreAddedRequest { player = p });
		}

		public void RemoveIgnore(int aWwwId)
		{
			Manage(m_Ignored, aWwwId, false, p => new AsyncIgnoreRemovedRequest { player = p });
		}

		public void GetBuddyList()
		{
			Send(Player.w_w_w_id, new AsyncBuddyListContentRequest { players = ListOf(m_Buddies, Player.w_w_w_id) });
		}

		public void GetIgnoreList()
		{
			Send(Player.w_w_w_id, new AsyncIgnoreListContentRequest { players = ListOf(m_Ignored, Player.w_w_w_id) });
		}

		/// <summary>
		/// Says aText in the lobby (LOBBY_CHAT) or in game aChatId: every player there gets it.
		/// </summary>
		public void SendChat(long aChatId, string aText)
		{
			Chat(Player, aChatId, aText);
		}

		public void GetChatHistory(long aChatId)
		{
			List<ChatHistoryEntry> lEntries;
			m_Chats.TryGetValue(aChatId, out lEntries);
			Send(Player.w_w_w_id, new ClientChatHistoryRequest { game_id = aChatId, entries = lEntries ?? new List<ChatHistoryEntry>() });
		}

		#endregion

		#region Server side

		private static Player PlayerOf(Account aAccount)
		{
			return new Player
			{
				w_w_w_id = aAccount.UserId,
				name = aAccount.LoginName,
				karma = aAccount.Karma,
				rank_score = aAccount.Score,
				nb_games = aAccount.NbGames,
				avatar = new Avatar { image = aAccount.Avatar.Substring(aAccount.Avatar.LastIndexOf('/') + 1) }
			};
		}

		/// <summary>
		/// A copy of a message as it would cross the network, so that neither side shares objects with the other.
		/// </summary>
		private static T Copy<T>(T aRequest)
		{
			return (T)RuntimeTypeModel.Default.DeepClone(aRequest);
		}

		/// <summary>
		/// Delivers aRequest to player aWwwId on the next frame: the connected player gets it through
		/// RequestReceivedEvent, a test's opponent in OpponentReceived.
		/// </summary>
		private void Send(int aWwwId, object aRequest)
		{
			object lRequest = Copy(aRequest);
			if (m_Opponents.Exists(p => p.w_w_w_id == aWwwId))
			{
				OpponentReceived.Add(lRequest);
				return;
			}
			CoreApplication.Post(() =>
			{
				if (Player != null && Player.w_w_w_id == aWwwId && RequestReceivedEvent != null)
				{
					RequestReceivedEvent(lRequest);
				}
			});
		}

		private static GameDetails DetailsOf(StatusReport aGame)
		{
			return new GameDetails { game_id = aGame.game_id, players = aGame.players, configuration = aGame.configuration };
		}

		private GameList GameListOf()
		{
			return new GameList { games = m_Games.Where(g => g.players.Count < g.configuration.max_players && !m_Invitees.ContainsKey(g.game_id)).Select(DetailsOf).ToList() };
		}

		private WaitingMessagesRequest StartedGamesOf(int aWwwId)
		{
			WaitingMessagesRequest lGames = new WaitingMessagesRequest();
			lGames.games.AddRange(m_Games.Where(g => g.players.Count == g.configuration.max_players && g.players.Exists(p => p.w_w_w_id == aWwwId)));
			return lGames;
		}

		private StatusReport Open(Player aCreator, GameConfiguration aConfiguration, List<int> aInvitees)
		{
			StatusReport lGame = new StatusReport { game_id = m_NextGameId++, configuration = aConfiguration };
			m_Games.Add(lGame);
			Seat(lGame, aCreator);
			if (aInvitees != null && aInvitees.Count > 0)
			{
				m_Invitees[lGame.game_id] = new List<int>(aInvitees);
				foreach (int lInvitee in aInvitees)
				{
					Send(lInvitee, new InvitationRequest { game = DetailsOf(lGame) });
				}
			}
			return lGame;
		}

		private void Answer(Player aInvitee, long aGameId, bool aAccept)
		{
			StatusReport lGame = m_Games.Find(g => g.game_id == aGameId);
			List<int> lInvitees;
			if (lGame == null || !m_Invitees.TryGetValue(aGameId, out lInvitees) || !lInvitees.Remove(aInvitee.w_w_w_id))
			{
				return;
			}
			foreach (Player lTo in lGame.players.Concat(new[] { aInvitee }))
			{
				Send(lTo.w_w_w_id, new InvitationAnsweredRequest { invitee = aInvitee, accept = aAccept, game_id = aGameId });
			}
			if (aAccept)
			{
				Seat(lGame, aInvitee);
			}
		}

		private static List<Player> ListOf(Dictionary<int, List<Player>> aLists, int aWwwId)
		{
			List<Player> lList;
			if (!aLists.TryGetValue(aWwwId, out lList))
			{
				aLists[aWwwId] = lList = new List<Player>();
			}
			return lList;
		}

		/// <summary>
		/// Seats aPlayer as the game's next player id; the game starts when it is full: turn order by seat, each
		/// clock at the game's timeout, and every player gets its report, then his started games.
		/// </summary>
		private void Seat(StatusReport aGame, Player aPlayer)
		{
			Player lSeated = Copy(aPlayer);
			lSeated.id = aGame.players.Count + 1;
			aGame.players.Add(lSeated);
			if (aGame.players.Count < aGame.configuration.max_players)
			{
				return;
			}
			aGame.next_player_ids = aGame.players.Select(p => p.id).ToList();
			aGame.turn_id = aGame.active_player = aGame.next_player_ids[0];
			aGame.clock = aGame.players.Select(p => new StatusReport.PlayerClock { player_id = p.id, clock = new GameClock { remaining = aGame.configuration.timeout * 1000L } }).ToList();
			m_TurnStart[aGame.game_id] = UnityEngine.Time.realtimeSinceStartup;
			foreach (Player lPlayer in aGame.players)
			{
				Send(lPlayer.w_w_w_id, new GameStatusReportRequest { report = aGame });
				Send(lPlayer.w_w_w_id, StartedGamesOf(lPlayer.w_w_w_id));
			}
			if (Player != null)
			{
				Send(Player.w_w_w_id, GameListOf());
			}
		}

		/// <summary>
		/// Runs down the clock of the player to play, from when he got the turn, and marks him timed out at zero.
		/// </summary>
		private void RunClock(StatusReport aGame)
		{
			float lNow = UnityEngine.Time.realtimeSinceStartup;
			StatusReport.PlayerClock lClock = aGame.clock.Find(c => c.player_id == aGame.active_player);
			lClock.clock.remaining = Math.Max(0, lClock.clock.remaining - (long)((lNow - m_TurnStart[aGame.game_id]) * 1000));
			m_TurnStart[aGame.game_id] = lNow;
			if (lClock.clock.remaining == 0 && !aGame.timed_out_players.Contains(lClock.player_id))
			{
				aGame.timed_out_players.Add(lClock.player_id);
			}
		}

		private void Commit(int aSenderWwwId, long aGameId, byte[] aData, List<int> aNextPlayerIds)
		{
			StatusReport lGame = m_Games.Find(g => g.game_id == aGameId);
			if (lGame == null)
			{
				return;
			}
			lGame.data = aData;
			if (aNextPlayerIds != null && aNextPlayerIds.Count > 0)
			{
				RunClock(lGame);
				lGame.next_player_ids = new List<int>(aNextPlayerIds);
				lGame.turn_id = lGame.active_player = aNextPlayerIds[0];
			}
			foreach (Player lPlayer in lGame.players.Where(p => p.w_w_w_id != aSenderWwwId))
			{
				Send(lPlayer.w_w_w_id, new GameStatusReportRequest { report = lGame });
			}
		}

		/// <summary>
		/// Each player of a finished game has played one more game; in a rated game of two, their scores (1500 before
		/// the first) move by the Elo rule: the winner takes from the loser 32 times his chance of losing.
		/// </summary>
		private static void Count(StatusReport aGame, List<Tuple<int, int>> aOutcome)
		{
			Accounts lAccounts = Accounts.Load();
			List<Account> lPlayers = aOutcome.OrderBy(o => o.Item2).Select(o => lAccounts.Find(aGame.players.First(p => p.id == o.Item1).w_w_w_id)).ToList();
			if (aGame.configuration.rated && lPlayers.Count == 2)
			{
				int lWinner = lPlayers[0].Score <= 0 ? 1500 : lPlayers[0].Score, lLoser = lPlayers[1].Score <= 0 ? 1500 : lPlayers[1].Score;
				int lChange = (int)Math.Round(32 / (1 + Math.Pow(10, (lWinner - lLoser) / 400.0)));
				lPlayers[0].Score = lWinner + lChange;
				lPlayers[1].Score = lLoser - lChange;
			}
			lPlayers.ForEach(a => a.NbGames++);
			lAccounts.Save();
		}

		/// <summary>
		/// Adds or removes player aWwwId (a known account or a test's opponent) in a list of the connected player
		/// and tells him with the request aAnswer makes. An unknown player, or himself, changes nothing.
		/// </summary>
		private void Manage(Dictionary<int, List<Player>> aLists, int aWwwId, bool aAdd, Func<Player, object> aAnswer)
		{
			List<Player> lList = ListOf(aLists, Player.w_w_w_id);
			Player lPlayer = lList.Find(p => p.w_w_w_id == aWwwId);
			if (aAdd && lPlayer == null && aWwwId != Player.w_w_w_id)
			{
				lPlayer = m_Opponents.Find(p => p.w_w_w_id == aWwwId);
				Account lAccount = Accounts.Load().Find(aWwwId);
				lPlayer = lPlayer ?? (lAccount == null ? null : PlayerOf(lAccount));
				if (lPlayer != null)
				{
					lList.Add(lPlayer);
					Send(Player.w_w_w_id, aAnswer(lPlayer));
				}
			}
			else if (!aAdd && lPlayer != null)
			{
				lList.Remove(lPlayer);
				Send(Player.w_w_w_id, aAnswer(lPlayer));
			}
		}

		private void Chat(Player aFrom, long aChatId, string aText)
		{
			ChatHistoryEntry lEntry = new ChatHistoryEntry { from = aFrom.name, text = aText, timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), player_id = aFrom.w_w_w_id };
			List<ChatHistoryEntry> lHistory;
			if (!m_Chats.TryGetValue(aChatId, out lHistory))
			{
				m_Chats[aChatId] = lHistory = new List<ChatHistoryEntry>();
			}
			lHistory.Add(lEntry);
			StatusReport lGame = m_Games.Find(g => g.game_id == aChatId);
			IEnumerable<Player> lTo = lGame != null ? lGame.players : m_Opponents.Concat(Player == null ? new Player[0] : new[] { Player });
			foreach (Player lPlayer in lTo)
			{
				Send(lPlayer.w_w_w_id, new MulticastChatRequest { game_id = aChatId, entry = lEntry });
			}
		}

		#endregion

		#region A test's opponent

		// Players a test brought online besides the connected one.
		private readonly List<Player> m_Opponents = new List<Player>();

		/// <summary>
		/// What the server sent to a test's opponents, oldest first.
		/// </summary>
		internal readonly List<object> OpponentReceived = new List<object>();

		/// <summary>
		/// Brings account aUserId online and has it join the connected player's open game; returns its seat.
		/// </summary>
		internal Player OpponentJoins(int aUserId)
		{
			Player lOpponent = Online(aUserId);
			StatusReport lGame = m_Games.First(g => g.players.Count < g.configuration.max_players && g.players.Exists(p => p.w_w_w_id == Player.w_w_w_id));
			Seat(lGame, lOpponent);
			return lGame.players.Last();
		}

		/// <summary>
		/// Brings account aUserId online and has it open a game (aConfiguration as its client would make it), seated
		/// as player 1; returns the game's id.
		/// </summary>
		internal long OpponentCreates(int aUserId, GameConfiguration aConfiguration)
		{
			StatusReport lGame = Open(Online(aUserId), aConfiguration, null);
			Send(Player.w_w_w_id, GameListOf());
			return lGame.game_id;
		}

		/// <summary>
		/// As OpponentCreates, a game to which the connected player is invited.
		/// </summary>
		internal long OpponentInvites(int aUserId, GameConfiguration aConfiguration)
		{
			return Open(Online(aUserId), aConfiguration, new List<int> { Player.w_w_w_id }).game_id;
		}

		internal void OpponentAnswers(int aUserId, long aGameId, bool aAccept)
		{
			Answer(Online(aUserId), aGameId, aAccept);
		}

		/// <summary>
		/// Brings account aUserId online, in the main lobby: the connected player gets a LobbyNewPlayerRequest.
		/// </summary>
		internal Player Online(int aUserId)
		{
			Player lOpponent = m_Opponents.Find(p => p.w_w_w_id == aUserId);
			if (lOpponent == null)
			{
				m_Opponents.Add(lOpponent = PlayerOf(Accounts.Load().Find(aUserId)));
				if (Player != null)
				{
					Send(Player.w_w_w_id, new LobbyNewPlayerRequest { player = lOpponent });
				}
			}
			return lOpponent;
		}

		/// <summary>
		/// The connected player's account signs in on another device: this connection gets a KickRequest and is
		/// closed.
		/// </summary>
		internal void SignedInElsewhere()
		{
			int lWwwId = Player.w_w_w_id;
			Send(lWwwId, new KickRequest());
			CoreApplication.Post(() =>
			{
				if (Player != null && Player.w_w_w_id == lWwwId)
				{
					Disconnect();
				}
			});
		}

		internal void OpponentSends(int aUserId, long aGameId, byte[] aData, List<int> aNextPlayerIds)
		{
			Commit(aUserId, aGameId, aData, aNextPlayerIds);
		}

		internal void OpponentChats(int aUserId, long aChatId, string aText)
		{
			Chat(m_Opponents.Find(p => p.w_w_w_id == aUserId), aChatId, aText);
		}

		/// <summary>
		/// The opponent's client leaves game aGameId's screen (aInGame false) or comes back to it: the game's other
		/// players get a PlayerPresenceUpdateRequest.
		/// </summary>
		internal void OpponentPresence(int aUserId, long aGameId, bool aInGame)
		{
			StatusReport lGame = m_Games.Find(g => g.game_id == aGameId);
			int lId = lGame.players.First(p => p.w_w_w_id == aUserId).id;
			foreach (Player lPlayer in lGame.players.Where(p => p.w_w_w_id != aUserId))
			{
				Send(lPlayer.w_w_w_id, new PlayerPresenceUpdateRequest { game_id = aGameId, player_id = lId, in_game = aInGame });
			}
		}

		#endregion
	}
}
