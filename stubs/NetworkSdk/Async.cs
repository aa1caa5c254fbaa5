// Stands in for the network SDK's async message classes, as the game and the SoldeLix model name them.
using System.Collections.Generic;
using ProtoBuf;

namespace com.zenmerix.async
{
	[ProtoContract] public class Session { }
	[ProtoContract] public class AutomatchGameData
	{
		[ProtoContract] public class OnlineFeature { }
		[ProtoContract] public class Requirement
		{
			public enum Function { }
			public enum Type { }
		}
		[ProtoContract] public class Property { }
		[ProtoContract] public class Value { }
	}
	[ProtoContract] public class StatusReport : IGameDetails
	{
		[ProtoMember(1)] public long game_id { get; set; }
		[ProtoMember(2)] public List<Player> players { get; set; } = new List<Player>();
		[ProtoMember(3)] public GameConfiguration configuration { get; set; }
		[ProtoMember(4)] public byte[] data;
		[ProtoMember(5)] public List<int> next_player_ids = new List<int>();
		[ProtoMember(6)] public int turn_id;
		[ProtoMember(7)] public int active_player;
		[ProtoMember(8)] public List<int> timed_out_players = new List<int>();
		[ProtoMember(9)] public List<PlayerClock> clock = new List<PlayerClock>();
		[ProtoContract] public class PlayerClock
		{
			[ProtoMember(1)] public int player_id;
			[ProtoMember(2)] public GameClock clock;
		}
	}
	[ProtoContract] public class NotificationData { }
	[ProtoContract] public class AsyncBuddy { }
	[ProtoContract] public class AsyncBuddyList { }
	[ProtoContract] public class AsyncIgnore { }
	[ProtoContract] public class AsyncIgnoreList { }
	[ProtoContract] public class KarmaUpdate { }
	[ProtoContract] public class Packet { }
	[ProtoContract] public class AsyncAuthRequest
	{
		[ProtoContract] public class UserAgent { }
	}
	[ProtoContract] public class AsyncUnlinkDeviceRequest { }
	[ProtoContract] public class AsyncDeviceUnlinkedRequest { }
	[ProtoContract] public class AsyncConnectedRequest { }
	[ProtoContract] public class AsyncConnectionErrorRequest
	{
		public enum ConnectionError { }
	}
	[ProtoContract] public class AsyncDisconnectRequest { }
	[ProtoContract] public class EngageGameRequest { }
	[ProtoContract] public class GameEngagedRequest { }
	[ProtoContract] public class DisengageGameRequest { }
	[ProtoContract] public class GameDisengagedRequest { }
	[ProtoContract] public class GameCreatedRequest { }
	[ProtoContract] public class EngageGameWithFriendsRequest { }
	[ProtoContract] public class PlayerJoinedRequest { }
	[ProtoContract] public class AskServerStatisticsRequest { }
	[ProtoContract] public class ServerStatisticsRequest { }
	[ProtoContract] public class EstimateGameEngagementDurationRequest { }
	[ProtoContract] public class GameEngagementDurationEstimationRequest { }
	[ProtoContract] public class ActionRequiredRequest { }
	[ProtoContract] public class CommitActionRequest { }
	[ProtoContract] public class ActionCommitedRequest { }
	[ProtoContract] public class MulticastDataRequest { }
	[ProtoContract] public class ClientDataRequest { }
	[ProtoContract] public class MulticastChatRequest
	{
		[ProtoMember(1)] public long game_id;
		[ProtoMember(2)] public ChatHistoryEntry entry;
	}
	[ProtoContract] public class ClientChatRequest { }
	[ProtoContract] public class ClientChatBlockedRequest
	{
		[ProtoMember(1)] public bool blocked;
		[ProtoMember(2)] public bool muted;
	}
	[ProtoContract] public class GetChatHistoryRequest { }
	[ProtoContract] public class ChatHistoryEntry
	{
		[ProtoMember(1)] public string from;
		[ProtoMember(2)] public string text;
		[ProtoMember(3)] public long timestamp;
		[ProtoMember(4)] public int player_id;
	}
	[ProtoContract] public class ClientChatHistoryRequest
	{
		[ProtoMember(1)] public long game_id;
		[ProtoMember(2)] public List<ChatHistoryEntry> entries = new List<ChatHistoryEntry>();
	}
	[ProtoContract] public class PlayerTimeoutRequest
	{
		public enum PlayerStatus { }
	}
	[ProtoContract] public class ErrorRequest { }
	[ProtoContract] public class PlayerPresenceUpdateRequest
	{
		[ProtoMember(1)] public long game_id;
		[ProtoMember(2)] public int player_id;
		[ProtoMember(3)] public bool in_game;
	}
	[ProtoContract] public class GameOverRequest { }
	[ProtoContract] public class GameOutcomeRequest { }
	[ProtoContract] public class GameOutcomeConfirmationRequest
	{
		[ProtoMember(1)] public long game_id;
	}
	[ProtoContract] public class GameAbortRequest { }
	[ProtoContract] public class GameAbortedRequest { }
	[ProtoContract] public class GameAbortedConfirmationRequest { }
	[ProtoContract] public class GameForfeitRequest { }
	[ProtoContract] public class GameForfeitedRequest
	{
		[ProtoMember(1)] public long game_id;
		[ProtoMember(2)] public int player_id;
	}
	[ProtoContract] public class WaitingMessagesRequest
	{
		[ProtoMember(1)] public List<StatusReport> games = new List<StatusReport>();
		[ProtoContract] public class GameMessages { }
	}
	[ProtoContract] public class WhatsNewPussycatRequest { }
	[ProtoContract] public class GameStatusReportRequest
	{
		[ProtoMember(1)] public StatusReport report;
	}
	[ProtoContract] public class AsyncBuddyListRequest { }
	[ProtoContract] public class AsyncBuddyListContentRequest
	{
		[ProtoMember(1)] public List<Player> players = new List<Player>();
	}
	[ProtoContract] public class AsyncBuddyPresencePartialUpdateRequest { }
	[ProtoContract] public class AsyncBuddyManagementRequest
	{
		public enum Operation { }
	}
	[ProtoContract] public class AsyncBuddyAddedRequest
	{
		[ProtoMember(1)] public Player player;
	}
	[ProtoContract] public class AsyncBuddyRemovedRequest
	{
		[ProtoMember(1)] public Player player;
	}
	[ProtoContract] public class SubscribePresenceServiceRequest { }
	[ProtoContract] public class UnsubscribePresenceServiceRequest { }
	[ProtoContract] public class RegisterPresenceRequest { }
	[ProtoContract] public class UnregisterPresenceRequest { }
	[ProtoContract] public class SwitchedToGameRequest { }
	[ProtoContract] public class EnterLobbyRequest { }
	[ProtoContract] public class LobbyEnteredRequest
	{
		[ProtoMember(1)] public List<Player> players = new List<Player>();
	}
	[ProtoContract] public class ExitLobbyRequest { }
	[ProtoContract] public class LobbyExitedRequest { }
	[ProtoContract] public class LobbyPlayerListRequest { }
	[ProtoContract] public class AskPlayerInfoRequest { }
	[ProtoContract] public class LobbyPlayerInfoRequest { }
	[ProtoContract] public class LobbyCreateGameRequest { }
	[ProtoContract] public class LobbyGameCreatedRequest
	{
		[ProtoMember(1)] public GameDetails game;
	}
	[ProtoContract] public class LobbyGameListRequest { }
	[ProtoContract] public class GameList
	{
		[ProtoMember(1)] public List<GameDetails> games = new List<GameDetails>();
	}
	[ProtoContract] public class LobbyJoinGameRequest { }
	[ProtoContract] public class LobbyNewPlayerRequest
	{
		[ProtoMember(1)] public Player player;
	}
	[ProtoContract] public class LobbyJoinDeniedRequest
	{
		[ProtoMember(1)] public long game_id;
		[ProtoMember(2)] public JoinError cause;
		public enum JoinError
		{
			NONE,
			GAME_NOT_FOUND,
			GAME_FULL
		}
	}
	[ProtoContract] public class LobbyLeaveGameRequest { }
	[ProtoContract] public class LobbyPlayerLeftGameRequest { }
	[ProtoContract] public class PlayerReplacedRequest { }
	[ProtoContract] public class LeaveSyncGameRequest { }
	[ProtoContract] public class ResumeSyncGameRequest { }
	[ProtoContract] public class AnswerInvitationRequest { }
	[ProtoContract] public class InvitationAnsweredRequest
	{
		[ProtoMember(1)] public Player invitee;
		[ProtoMember(2)] public bool accept;
		[ProtoMember(3)] public long game_id;
	}
	[ProtoContract] public class PauseClockRequest { }
	[ProtoContract] public class ClockPausedRequest { }
	[ProtoContract] public class ResumeClockRequest { }
	[ProtoContract] public class ClockResumedRequest { }
	[ProtoContract] public class GetClocksRequest { }
	[ProtoContract] public class ClocksStatusRequest
	{
		[ProtoMember(1)] public List<StatusReport.PlayerClock> clock = new List<StatusReport.PlayerClock>();
	}
	[ProtoContract] public class AsyncIgnoreListRequest { }
	[ProtoContract] public class AsyncIgnoreListContentRequest
	{
		[ProtoMember(1)] public List<Player> players = new List<Player>();
	}
	[ProtoContract] public class AsyncIgnoreManagementRequest
	{
		public enum Operation { }
	}
	[ProtoContract] public class AsyncIgnoreAddedRequest
	{
		[ProtoMember(1)] public Player player;
	}
	[ProtoContract] public class AsyncIgnoreRemovedRequest
	{
		[ProtoMember(1)] public Player player;
	}
	[ProtoContract] public class UserDataUpdateRequiredRequest { }
	[ProtoContract] public class UpdateUserDataRequest { }
	[ProtoContract] public class UserDataUpdatedRequest { }
	[ProtoContract] public class SubscribeToObservableGameListRequest { }
	[ProtoContract] public class SubscribedToObservableGameListRequest { }
	[ProtoContract] public class ObservableGameListRequest { }
	[ProtoContract] public class StartObserveGameRequest { }
	[ProtoContract] public class StopObserveGameRequest { }
	[ProtoContract] public class GameObservedRequest
	{
		public enum Status { }
	}
	[ProtoContract] public class GameNotification
	{
		public enum Event { }
	}
	[ProtoContract] public class SmallPlayer { }
	[ProtoContract] public class GameDetails : IGameDetails
	{
		[ProtoMember(1)] public long game_id { get; set; }
		[ProtoMember(2)] public List<Player> players { get; set; } = new List<Player>();
		[ProtoMember(3)] public GameConfiguration configuration { get; set; }
	}
	[ProtoContract] public class GameConfiguration
	{
		[ProtoMember(1)] public string name;
		[ProtoMember(2)] public int timeout;
		[ProtoMember(3)] public int min_karma;
		[ProtoMember(4)] public int min_rankscore;
		[ProtoMember(5)] public bool rated;
		[ProtoMember(6)] public int max_players;
		[ProtoMember(7)] public byte[] data;
		[ProtoMember(8)] public int first_player;
		public enum GameMode { }
		public enum Observers { }
	}
	[ProtoContract] public class GameClock
	{
		[ProtoMember(1)] public long remaining;
	}
	[ProtoContract] public class InvitationDetails
	{
		[ProtoContract] public class Confirmation { }
	}
	[ProtoContract] public class PlayerPregameData { }
	[ProtoContract] public class Message { }
	[ProtoContract] public class TableRequest
	{
		public enum Type { }
		[ProtoContract] public class GameDetail { }
	}
	[ProtoContract] public class ChatRequest { }
	[ProtoContract] public class AuthRequest { }
	[ProtoContract] public class DisconnectRequest { }
	[ProtoContract] public class TableListRequest { }
	[ProtoContract] public class LurkRequest { }
	[ProtoContract] public class PlayerInfoRequest { }
	[ProtoContract] public class FindInfoRequest { }
	[ProtoContract] public class StartGameRequest { }
	[ProtoContract] public class CompressedTableList { }
	[ProtoContract] public class CompressedTableListRequest { }
	[ProtoContract] public class BuddyListRequest
	{
		public enum Action { }
		public enum Kind { }
	}
	[ProtoContract] public class YourTurnRequest { }
	[ProtoContract] public class OKRequest { }
	[ProtoContract] public class EndMatchRequest { }
	[ProtoContract] public class NewPlayerRequest { }
	[ProtoContract] public class LeaveGameRequest { }
	[ProtoContract] public class ChangeVisibilityRequest { }
	[ProtoContract] public class InitiateInvitationRequest { }
	[ProtoContract] public class InvitationRequest
	{
		[ProtoMember(1)] public GameDetails game;
	}
	[ProtoContract] public class InvitationCancelledRequest { }
	[ProtoContract] public class InvitationDeniedRequest { }
	[ProtoContract] public class InvitationAcceptedRequest { }
	[ProtoContract] public class RematchAcceptRequest { }
	[ProtoContract] public class RematchAcceptedRequest { }
	[ProtoContract] public class RematchInvitationRequest { }
	[ProtoContract] public class UserAgentRequest { }
	[ProtoContract] public class LobbyContentRequest { }
	[ProtoContract] public class HotswapTableRequest { }
	[ProtoContract] public class KickRequest { }
	[ProtoContract] public class RefreshRightsRequest { }
	[ProtoContract] public class PlayerInfoChangedRequest { }
	[ProtoContract] public class PingRequest { }
	public enum GameStatus { }
	public enum ErrorCode { }
	[ProtoContract] public class PlayerSession { }
	[ProtoContract] public class PartnerToken { }
	[ProtoContract] public class Credentials { }
	[ProtoContract] public class Address { }
	[ProtoContract] public class EmbeddedPayload { }
	[ProtoContract] public class ContactList { }
	[ProtoContract] public class ContactLists { }
	[ProtoContract] public class SteamPlayer { }
}
