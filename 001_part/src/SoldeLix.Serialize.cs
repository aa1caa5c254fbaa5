/*
 * Writes one object to a protobuf-net ProtoWriter by turning an integer key into a concrete type.
 * Serialize switches on the key, casts value to the type paired with that key and passes it to the
 * Write overload for that type. The keys run without gaps from 0 to 238, and each names one type:
 * player seats, game events, player and ranking data, push and device messages, async requests,
 * table requests, and types nested inside several of these. This override is the per-key entry
 * point of a ProtoBuf.Meta.TypeModel subclass, so the number-to-type pairing here must agree with
 * the key any caller passes for a given object.
 */
using System;
using ProtoBuf;
using ProtoBuf.Serializers;
using RentaBex.PlayReal.Game.Domain.GameState.Events;
using RentaBex.PlayReal.Game.Domain.Message;
using RentaBex.PlayReal.Plugin.Domain.GameState;
using RentaBex.PlayReal.Plugin.Domain.Message;
using RentaBex.PlayReal.Plugin.Domain.Players;
using com.zenmerix;
using com.zenmerix.@async;
using com.zenmerix.game.push;

public sealed partial class SoldeLix : ProtoBuf.Meta.TypeModel
{
    /// <summary>
    /// Nothing is returned; the result is whatever the chosen Write overload puts on dest. Only key
    /// chooses the target type and overload. The runtime type of value plays no part in that
    /// choice. If value cannot be converted to the paired type, the cast throws
    /// InvalidCastException before anything reaches dest. For example, unless GameEngagedRequest
    /// converts to EngageGameRequest, passing one under key 66 instead of 67 throws; it is not
    /// redirected to the right case.
    /// </summary>
    protected override void Serialize(int key, object value, ProtoWriter dest)
    {
        // There is no default branch. A key below 0 or above 238 matches no case, so the switch
        // exits and the method returns without writing to dest and without raising an error. A
        // wrong key is therefore silent here.
        switch(key)
        {
        	// Worked case: key 0 with a DistantPlayerSeat object casts cleanly and goes to the
        	// DistantPlayerSeat overload. The same object under key 1 or 2 reaches the
        	// LocalPlayerSeat or RobotPlayerSeat cast instead, and that throws unless its type
        	// converts to the one named there.
        	case 0:
        		Write((DistantPlayerSeat) value, dest);
        		break;
        
        	case 1:
        		Write((LocalPlayerSeat) value, dest);
        		break;
        
        	case 2:
        		Write((RobotPlayerSeat) value, dest);
        		break;
        
        	case 3:
        		// Both imported namespaces, RentaBex.PlayReal.Game.Domain.Message and
        		// com.zenmerix.@async, supply a type named Message, so a bare Message would be
        		// ambiguous and fail to compile. This case spells out the game-domain Message; key
        		// 161 spells out the async one.
        		Write((RentaBex.PlayReal.Game.Domain.Message.Message) value, dest);
        		break;
        
        	case 4:
        		Write((GameInitialized) value, dest);
        		break;
        
        	case 5:
        		Write((MovePawn) value, dest);
        		break;
        
        	case 6:
        		// If the target is a reference type, the cast accepts any object whose runtime
        		// type derives from it or implements it, and a null value passes through
        		// unchanged. The overload is still fixed at compile time by the cast's type, so a
        		// derived object sent under key 6 is written through the TemplateEvent overload.
        		Write((TemplateEvent) value, dest);
        		break;
        
        	case 7:
        		Write((BaseEvent) value, dest);
        		break;
        
        	case 8:
        		Write((PlayerChange) value, dest);
        		break;
        
        	case 9:
        		// Player here at key 9 and IPlayer at key 31 have separate cases and overloads. An
        		// object that fits both is written by whichever one the caller's key names, so the
        		// key sent with a value decides how it is encoded.
        		Write((Player) value, dest);
        		break;
        
        	case 10:
        		Write((GameData) value, dest);
        		break;
        
        	case 11:
        		Write((PlayerPreferences) value, dest);
        		break;
        
        	case 12:
        		Write((Table) value, dest);
        		break;
        
        	case 13:
        		Write((Client) value, dest);
        		break;
        
        	case 14:
        		// Buddy and BuddyList at keys 14 and 15 are distinct types from AsyncBuddy and
        		// AsyncBuddyList at keys 54 and 55. A value must be sent under the key of its own
        		// type, not under the key of a similarly named one.
        		Write((Buddy) value, dest);
        		break;
        
        	case 15:
        		Write((BuddyList) value, dest);
        		break;
        
        	case 16:
        		Write((Avatar) value, dest);
        		break;
        
        	case 17:
        		Write((Rank) value, dest);
        		break;
        
        	case 18:
        		Write((PlayerRankingUpdate) value, dest);
        		break;
        
        	case 19:
        		Write((RankingUpdate) value, dest);
        		break;
        
        	case 20:
        		Write((FinalScore) value, dest);
        		break;
        
        	case 21:
        		Write((GameRankingInfo) value, dest);
        		break;
        
        	case 22:
        		Write((GameOutcome) value, dest);
        		break;
        
        	case 23:
        		Write((PlayerAchievement) value, dest);
        		break;
        
        	case 24:
        		Write((Achievement) value, dest);
        		break;
        
        	case 25:
        		Write((PlayerAchievementUpdate) value, dest);
        		break;
        
        	case 26:
        		Write((AchievementUpdate) value, dest);
        		break;
        
        	case 27:
        		Write((AccessRights) value, dest);
        		break;
        
        	case 28:
        		Write((Invitation) value, dest);
        		break;
        
        	case 29:
        		Write((RematchData) value, dest);
        		break;
        
        	case 30:
        		// For an interface target such as IGameDetails, the cast succeeds for any object
        		// whose class implements it. The object is then written through this key-30
        		// overload, even if its concrete class also has a key of its own elsewhere in the
        		// switch.
        		Write((IGameDetails) value, dest);
        		break;
        
        	case 31:
        		Write((IPlayer) value, dest);
        		break;
        
        	case 32:
        		Write((Devices) value, dest);
        		break;
        
        	case 33:
        		Write((Device) value, dest);
        		break;
        
        	case 34:
        		// DeviceType at key 34 and Devices.Type at key 215 are different types despite the
        		// similar names. Each has its own cast and overload, and a value of one sent under
        		// the other's key fails at the cast unless it converts.
        		Write((DeviceType) value, dest);
        		break;
        
        	case 35:
        		Write((Notification) value, dest);
        		break;
        
        	case 36:
        		Write((PushToDevice) value, dest);
        		break;
        
        	case 37:
        		Write((Error) value, dest);
        		break;
        
        	case 38:
        		Write((RegisterPushObject) value, dest);
        		break;
        
        	case 39:
        		Write((PushObjectRegistration) value, dest);
        		break;
        
        	case 40:
        		Write((UnregisterPushObject) value, dest);
        		break;
        
        	case 41:
        		Write((PushObjectUnregistered) value, dest);
        		break;
        
        	case 42:
        		Write((EnablePushNotification) value, dest);
        		break;
        
        	case 43:
        		Write((PushRegistration) value, dest);
        		break;
        
        	case 44:
        		Write((PushContext) value, dest);
        		break;
        
        	case 45:
        		// The Steam variants at keys 45 and 46 sit beside the generic PushRegistration and
        		// PushContext at keys 43 and 44. Which encoding a registration gets depends on the
        		// key passed with it, not on which of these classes the object is.
        		Write((SteamPushRegistration) value, dest);
        		break;
        
        	case 46:
        		Write((SteamPushContext) value, dest);
        		break;
        
        	case 47:
        		Write((TokenMessage) value, dest);
        		break;
        
        	case 48:
        		Write((InvalidTokenMessage) value, dest);
        		break;
        
        	case 49:
        		Write((TokenChangedMessage) value, dest);
        		break;
        
        	case 50:
        		Write((Session) value, dest);
        		break;
        
        	case 51:
        		Write((AutomatchGameData) value, dest);
        		break;
        
        	case 52:
        		Write((StatusReport) value, dest);
        		break;
        
        	case 53:
        		Write((NotificationData) value, dest);
        		break;
        
        	case 54:
        		Write((AsyncBuddy) value, dest);
        		break;
        
        	case 55:
        		Write((AsyncBuddyList) value, dest);
        		break;
        
        	case 56:
        		Write((AsyncIgnore) value, dest);
        		break;
        
        	case 57:
        		Write((AsyncIgnoreList) value, dest);
        		break;
        
        	case 58:
        		Write((KarmaUpdate) value, dest);
        		break;
        
        	case 59:
        		// Packet at key 59 is followed by the async request types that fill most of the
        		// range up to 153. None of them share a case, so every request type has exactly
        		// one key.
        		Write((Packet) value, dest);
        		break;
        
        	case 60:
        		Write((AsyncAuthRequest) value, dest);
        		break;
        
        	case 61:
        		Write((AsyncUnlinkDeviceRequest) value, dest);
        		break;
        
        	case 62:
        		Write((AsyncDeviceUnlinkedRequest) value, dest);
        		break;
        
        	case 63:
        		Write((AsyncConnectedRequest) value, dest);
        		break;
        
        	case 64:
        		Write((AsyncConnectionErrorRequest) value, dest);
        		break;
        
        	case 65:
        		Write((AsyncDisconnectRequest) value, dest);
        		break;
        
        	case 66:
        		Write((EngageGameRequest) value, dest);
        		break;
        
        	case 67:
        		Write((GameEngagedRequest) value, dest);
        		break;
        
        	case 68:
        		Write((DisengageGameRequest) value, dest);
        		break;
        
        	case 69:
        		Write((GameDisengagedRequest) value, dest);
        		break;
        
        	case 70:
        		Write((GameCreatedRequest) value, dest);
        		break;
        
        	case 71:
        		Write((EngageGameWithFriendsRequest) value, dest);
        		break;
        
        	case 72:
        		Write((PlayerJoinedRequest) value, dest);
        		break;
        
        	case 73:
        		Write((AskServerStatisticsRequest) value, dest);
        		break;
        
        	case 74:
        		Write((ServerStatisticsRequest) value, dest);
        		break;
        
        	case 75:
        		Write((EstimateGameEngagementDurationRequest) value, dest);
        		break;
        
        	case 76:
        		// The long request names are used exactly as declared, including spellings such as
        		// ActionCommitedRequest at key 79. Renaming a type means updating its cast here,
        		// or this line no longer compiles.
        		Write((GameEngagementDurationEstimationRequest) value, dest);
        		break;
        
        	case 77:
        		Write((ActionRequiredRequest) value, dest);
        		break;
        
        	case 78:
        		Write((CommitActionRequest) value, dest);
        		break;
        
        	case 79:
        		Write((ActionCommitedRequest) value, dest);
        		break;
        
        	case 80:
        		Write((MulticastDataRequest) value, dest);
        		break;
        
        	case 81:
        		Write((ClientDataRequest) value, dest);
        		break;
        
        	case 82:
        		Write((MulticastChatRequest) value, dest);
        		break;
        
        	case 83:
        		Write((ClientChatRequest) value, dest);
        		break;
        
        	case 84:
        		Write((ClientChatBlockedRequest) value, dest);
        		break;
        
        	case 85:
        		Write((GetChatHistoryRequest) value, dest);
        		break;
        
        	case 86:
        		Write((ChatHistoryEntry) value, dest);
        		break;
        
        	case 87:
        		Write((ClientChatHistoryRequest) value, dest);
        		break;
        
        	case 88:
        		Write((PlayerTimeoutRequest) value, dest);
        		break;
        
        	case 89:
        		Write((ErrorRequest) value, dest);
        		break;
        
        	case 90:
        		Write((PlayerPresenceUpdateRequest) value, dest);
        		break;
        
        	case 91:
        		Write((GameOverRequest) value, dest);
        		break;
        
        	case 92:
        		Write((GameOutcomeRequest) value, dest);
        		break;
        
        	case 93:
        		Write((GameOutcomeConfirmationRequest) value, dest);
        		break;
        
        	case 94:
        		Write((GameAbortRequest) value, dest);
        		break;
        
        	case 95:
        		Write((GameAbortedRequest) value, dest);
        		break;
        
        	case 96:
        		Write((GameAbortedConfirmationRequest) value, dest);
        		break;
        
        	case 97:
        		Write((GameForfeitRequest) value, dest);
        		break;
        
        	case 98:
        		Write((GameForfeitedRequest) value, dest);
        		break;
        
        	case 99:
        		Write((WaitingMessagesRequest) value, dest);
        		break;
        
        	case 100:
        		Write((WhatsNewPussycatRequest) value, dest);
        		break;
        
        	case 101:
        		Write((GameStatusReportRequest) value, dest);
        		break;
        
        	case 102:
        		Write((AsyncBuddyListRequest) value, dest);
        		break;
        
        	case 103:
        		Write((AsyncBuddyListContentRequest) value, dest);
        		break;
        
        	case 104:
        		Write((AsyncBuddyPresencePartialUpdateRequest) value, dest);
        		break;
        
        	case 105:
        		Write((AsyncBuddyManagementRequest) value, dest);
        		break;
        
        	case 106:
        		Write((AsyncBuddyAddedRequest) value, dest);
        		break;
        
        	case 107:
        		// Worked trace: calling Serialize(107, removed, dest) with an
        		// AsyncBuddyRemovedRequest jumps straight to this case. The cast succeeds, that
        		// type's overload writes to dest, and break ends the method with no other case
        		// touched.
        		Write((AsyncBuddyRemovedRequest) value, dest);
        		break;
        
        	case 108:
        		Write((SubscribePresenceServiceRequest) value, dest);
        		break;
        
        	case 109:
        		Write((UnsubscribePresenceServiceRequest) value, dest);
        		break;
        
        	case 110:
        		Write((RegisterPresenceRequest) value, dest);
        		break;
        
        	case 111:
        		Write((UnregisterPresenceRequest) value, dest);
        		break;
        
        	case 112:
        		Write((SwitchedToGameRequest) value, dest);
        		break;
        
        	case 113:
        		Write((EnterLobbyRequest) value, dest);
        		break;
        
        	case 114:
        		Write((LobbyEnteredRequest) value, dest);
        		break;
        
        	case 115:
        		Write((ExitLobbyRequest) value, dest);
        		break;
        
        	case 116:
        		Write((LobbyExitedRequest) value, dest);
        		break;
        
        	case 117:
        		Write((LobbyPlayerListRequest) value, dest);
        		break;
        
        	case 118:
        		Write((AskPlayerInfoRequest) value, dest);
        		break;
        
        	case 119:
        		Write((LobbyPlayerInfoRequest) value, dest);
        		break;
        
        	case 120:
        		Write((LobbyCreateGameRequest) value, dest);
        		break;
        
        	case 121:
        		Write((LobbyGameCreatedRequest) value, dest);
        		break;
        
        	case 122:
        		Write((LobbyGameListRequest) value, dest);
        		break;
        
        	case 123:
        		// Key order does not follow naming groups. GameList sits between
        		// LobbyGameListRequest at 122 and LobbyJoinGameRequest at 124, so a key cannot be
        		// inferred from a type's name or neighbours. Inserting a case mid-range and
        		// renumbering would also shift the key of every later type.
        		Write((GameList) value, dest);
        		break;
        
        	case 124:
        		Write((LobbyJoinGameRequest) value, dest);
        		break;
        
        	case 125:
        		Write((LobbyNewPlayerRequest) value, dest);
        		break;
        
        	case 126:
        		Write((LobbyJoinDeniedRequest) value, dest);
        		break;
        
        	case 127:
        		Write((LobbyLeaveGameRequest) value, dest);
        		break;
        
        	case 128:
        		Write((LobbyPlayerLeftGameRequest) value, dest);
        		break;
        
        	case 129:
        		Write((PlayerReplacedRequest) value, dest);
        		break;
        
        	case 130:
        		Write((LeaveSyncGameRequest) value, dest);
        		break;
        
        	case 131:
        		Write((ResumeSyncGameRequest) value, dest);
        		break;
        
        	case 132:
        		Write((AnswerInvitationRequest) value, dest);
        		break;
        
        	case 133:
        		Write((InvitationAnsweredRequest) value, dest);
        		break;
        
        	case 134:
        		// Clock-related types are spread over keys 134 to 139, GameClock at 158 and
        		// StatusReport.PlayerClock at 219. Each has its own key, so a clock value must be
        		// sent under the key of its exact cast type.
        		Write((PauseClockRequest) value, dest);
        		break;
        
        	case 135:
        		Write((ClockPausedRequest) value, dest);
        		break;
        
        	case 136:
        		Write((ResumeClockRequest) value, dest);
        		break;
        
        	case 137:
        		Write((ClockResumedRequest) value, dest);
        		break;
        
        	case 138:
        		Write((GetClocksRequest) value, dest);
        		break;
        
        	case 139:
        		Write((ClocksStatusRequest) value, dest);
        		break;
        
        	case 140:
        		Write((AsyncIgnoreListRequest) value, dest);
        		break;
        
        	case 141:
        		Write((AsyncIgnoreListContentRequest) value, dest);
        		break;
        
        	case 142:
        		Write((AsyncIgnoreManagementRequest) value, dest);
        		break;
        
        	case 143:
        		Write((AsyncIgnoreAddedRequest) value, dest);
        		break;
        
        	case 144:
        		Write((AsyncIgnoreRemovedRequest) value, dest);
        		break;
        
        	case 145:
        		Write((UserDataUpdateRequiredRequest) value, dest);
        		break;
        
        	case 146:
        		Write((UpdateUserDataRequest) value, dest);
        		break;
        
        	case 147:
        		Write((UserDataUpdatedRequest) value, dest);
        		break;
        
        	case 148:
        		// Every case ends in break because C# does not allow control to fall from one
        		// non-empty case into the next. As a result, each matching key runs exactly one
        		// Write call.
        		Write((SubscribeToObservableGameListRequest) value, dest);
        		break;
        
        	case 149:
        		Write((SubscribedToObservableGameListRequest) value, dest);
        		break;
        
        	case 150:
        		Write((ObservableGameListRequest) value, dest);
        		break;
        
        	case 151:
        		Write((StartObserveGameRequest) value, dest);
        		break;
        
        	case 152:
        		Write((StopObserveGameRequest) value, dest);
        		break;
        
        	case 153:
        		Write((GameObservedRequest) value, dest);
        		break;
        
        	case 154:
        		Write((GameNotification) value, dest);
        		break;
        
        	case 155:
        		Write((SmallPlayer) value, dest);
        		break;
        
        	case 156:
        		Write((GameDetails) value, dest);
        		break;
        
        	case 157:
        		Write((GameConfiguration) value, dest);
        		break;
        
        	case 158:
        		Write((GameClock) value, dest);
        		break;
        
        	case 159:
        		Write((InvitationDetails) value, dest);
        		break;
        
        	case 160:
        		Write((PlayerPregameData) value, dest);
        		break;
        
        	case 161:
        		// This is the second Message type, fully qualified to its com.zenmerix.@async
        		// namespace. Key 161 writes it, while key 3 writes the game-domain Message.
        		// Because the two types share a simple name, only the key and this qualification
        		// keep them apart.
        		Write((com.zenmerix.@async.Message) value, dest);
        		break;
        
        	case 162:
        		Write((TableRequest) value, dest);
        		break;
        
        	case 163:
        		Write((ChatRequest) value, dest);
        		break;
        
        	case 164:
        		Write((AuthRequest) value, dest);
        		break;
        
        	case 165:
        		Write((DisconnectRequest) value, dest);
        		break;
        
        	case 166:
        		Write((TableListRequest) value, dest);
        		break;
        
        	case 167:
        		Write((LurkRequest) value, dest);
        		break;
        
        	case 168:
        		Write((PlayerInfoRequest) value, dest);
        		break;
        
        	case 169:
        		Write((FindInfoRequest) value, dest);
        		break;
        
        	case 170:
        		Write((StartGameRequest) value, dest);
        		break;
        
        	case 171:
        		// CompressedTableList at key 171 and CompressedTableListRequest at key 172 are
        		// separate types with adjacent keys. Swapping them at the call site sends each
        		// value to the other's cast, which throws unless the types convert.
        		Write((CompressedTableList) value, dest);
        		break;
        
        	case 172:
        		Write((CompressedTableListRequest) value, dest);
        		break;
        
        	case 173:
        		Write((BuddyListRequest) value, dest);
        		break;
        
        	case 174:
        		Write((YourTurnRequest) value, dest);
        		break;
        
        	case 175:
        		Write((OKRequest) value, dest);
        		break;
        
        	case 176:
        		Write((EndMatchRequest) value, dest);
        		break;
        
        	case 177:
        		Write((NewPlayerRequest) value, dest);
        		break;
        
        	case 178:
        		Write((LeaveGameRequest) value, dest);
        		break;
        
        	case 179:
        		Write((ChangeVisibilityRequest) value, dest);
        		break;
        
        	case 180:
        		Write((InitiateInvitationRequest) value, dest);
        		break;
        
        	case 181:
        		Write((InvitationRequest) value, dest);
        		break;
        
        	case 182:
        		Write((InvitationCancelledRequest) value, dest);
        		break;
        
        	case 183:
        		Write((InvitationDeniedRequest) value, dest);
        		break;
        
        	case 184:
        		Write((InvitationAcceptedRequest) value, dest);
        		break;
        
        	case 185:
        		Write((RematchAcceptRequest) value, dest);
        		break;
        
        	case 186:
        		Write((RematchAcceptedRequest) value, dest);
        		break;
        
        	case 187:
        		Write((RematchInvitationRequest) value, dest);
        		break;
        
        	case 188:
        		Write((UserAgentRequest) value, dest);
        		break;
        
        	case 189:
        		Write((LobbyContentRequest) value, dest);
        		break;
        
        	case 190:
        		Write((HotswapTableRequest) value, dest);
        		break;
        
        	case 191:
        		Write((KickRequest) value, dest);
        		break;
        
        	case 192:
        		Write((RefreshRightsRequest) value, dest);
        		break;
        
        	case 193:
        		Write((PlayerInfoChangedRequest) value, dest);
        		break;
        
        	case 194:
        		// From PingRequest onward the range moves from request types to session,
        		// credential and payload types, up to SteamPlayer at key 204. Each one still
        		// follows the same cast-then-write pattern.
        		Write((PingRequest) value, dest);
        		break;
        
        	case 195:
        		Write((GameStatus) value, dest);
        		break;
        
        	case 196:
        		Write((ErrorCode) value, dest);
        		break;
        
        	case 197:
        		Write((PlayerSession) value, dest);
        		break;
        
        	case 198:
        		Write((PartnerToken) value, dest);
        		break;
        
        	case 199:
        		Write((Credentials) value, dest);
        		break;
        
        	case 200:
        		Write((Address) value, dest);
        		break;
        
        	case 201:
        		Write((EmbeddedPayload) value, dest);
        		break;
        
        	case 202:
        		Write((ContactList) value, dest);
        		break;
        
        	case 203:
        		Write((ContactLists) value, dest);
        		break;
        
        	case 204:
        		Write((SteamPlayer) value, dest);
        		break;
        
        	case 205:
        		// Here the key alone picks the overload. An object whose type converts to
        		// IPlayerSeat is written through this overload under key 205, whatever its runtime
        		// seat class, whereas under keys 0 to 2 it would use that class's own overload.
        		Write((IPlayerSeat) value, dest);
        		break;
        
        	case 206:
        		Write((IMessage) value, dest);
        		break;
        
        	case 207:
        		// GameStateBase at key 207 is a cast target like any other. A value whose runtime
        		// type derives from it passes the cast, but it is encoded by the GameStateBase
        		// overload rather than by one for its own class.
        		Write((GameStateBase) value, dest);
        		break;
        
        	case 208:
        		Write((IEvent) value, dest);
        		break;
        
        	case 209:
        		Write((MessageType) value, dest);
        		break;
        
        	case 210:
        		// From key 210 onward the targets are types nested inside others, named through
        		// their containing type. If such a target is a value type, the cast unboxes: the
        		// boxed value must be exactly that type, and a null value throws
        		// NullReferenceException instead of reaching Write.
        		Write((GameRankingInfo.RankingUpdateCondition) value, dest);
        		break;
        
        	case 211:
        		Write((Achievement.Type) value, dest);
        		break;
        
        	case 212:
        		Write((Achievement.Unicity) value, dest);
        		break;
        
        	case 213:
        		Write((Achievement.Status) value, dest);
        		break;
        
        	case 214:
        		// AccessRights.Right at key 214 is nested in AccessRights, which has key 27. Outer
        		// and nested types are separate cases, so a Right value sent under key 27 fails
        		// the AccessRights cast unless it converts.
        		Write((AccessRights.Right) value, dest);
        		break;
        
        	case 215:
        		Write((Devices.Type) value, dest);
        		break;
        
        	case 216:
        		Write((AutomatchGameData.OnlineFeature) value, dest);
        		break;
        
        	case 217:
        		Write((AutomatchGameData.Requirement) value, dest);
        		break;
        
        	case 218:
        		Write((AutomatchGameData.Property) value, dest);
        		break;
        
        	case 219:
        		Write((StatusReport.PlayerClock) value, dest);
        		break;
        
        	case 220:
        		Write((AsyncAuthRequest.UserAgent) value, dest);
        		break;
        
        	case 221:
        		Write((AsyncConnectionErrorRequest.ConnectionError) value, dest);
        		break;
        
        	case 222:
        		Write((PlayerTimeoutRequest.PlayerStatus) value, dest);
        		break;
        
        	case 223:
        		Write((WaitingMessagesRequest.GameMessages) value, dest);
        		break;
        
        	case 224:
        		Write((AsyncBuddyManagementRequest.Operation) value, dest);
        		break;
        
        	case 225:
        		Write((LobbyJoinDeniedRequest.JoinError) value, dest);
        		break;
        
        	case 226:
        		// AsyncBuddyManagementRequest.Operation at key 224 and
        		// AsyncIgnoreManagementRequest.Operation here at key 226 share the simple name
        		// Operation. Only the outer type name tells them apart, so each needs its
        		// qualified form in the cast.
        		Write((AsyncIgnoreManagementRequest.Operation) value, dest);
        		break;
        
        	case 227:
        		Write((GameObservedRequest.Status) value, dest);
        		break;
        
        	case 228:
        		Write((GameNotification.Event) value, dest);
        		break;
        
        	case 229:
        		Write((GameConfiguration.GameMode) value, dest);
        		break;
        
        	case 230:
        		Write((GameConfiguration.Observers) value, dest);
        		break;
        
        	case 231:
        		Write((InvitationDetails.Confirmation) value, dest);
        		break;
        
        	case 232:
        		Write((TableRequest.Type) value, dest);
        		break;
        
        	case 233:
        		Write((TableRequest.GameDetail) value, dest);
        		break;
        
        	case 234:
        		Write((BuddyListRequest.Action) value, dest);
        		break;
        
        	case 235:
        		Write((BuddyListRequest.Kind) value, dest);
        		break;
        
        	case 236:
        		// AutomatchGameData.Value at key 236 comes after BuddyListRequest.Kind rather than
        		// beside the other AutomatchGameData types at keys 216 to 218. Nested types are
        		// therefore not grouped by their container.
        		Write((AutomatchGameData.Value) value, dest);
        		break;
        
        	case 237:
        		// This target is nested two levels deep, inside AutomatchGameData.Requirement. It
        		// is a different type from Requirement itself at key 217, so the two take separate
        		// casts and overloads.
        		Write((AutomatchGameData.Requirement.Function) value, dest);
        		break;
        
        	case 238:
        		// Key 238 is the highest matched key. Any larger value skips every case and
        		// returns without writing, as described for the switch.
        		Write((AutomatchGameData.Requirement.Type) value, dest);
        		break;
        
        }

    }
}
