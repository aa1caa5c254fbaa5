/*
 * Deserializes protobuf-net payloads for a fixed set of game, player, push-notification and async
 * messaging types by mapping an integer key to a strongly typed Read overload. SoldeLix extends
 * protobuf-net's TypeModel. Its Deserialize override receives the key of the type to build, an
 * existing instance or null, and the ProtoReader holding the data. The switch casts the instance
 * to the type chosen by the key and passes it, with the same reader, to the matching Read method,
 * returning that method's result as an object. Enum keys take a null-tolerant path, either inline
 * or through small ReadXxx helpers like those at the end of this part.
 */
using System;
using ProtoBuf;
using ProtoBuf.Meta;
using RentaBex.PlayReal.Game.Domain.Message;
using RentaBex.PlayReal.Game.Domain.GameState.Events;
using com.zenmerix;
using com.zenmerix.game.push;
using com.zenmerix.async;
using RentaBex.PlayReal.Plugin.Domain.Players;
using RentaBex.PlayReal.Plugin.Domain.Message;
using RentaBex.PlayReal.Plugin.Domain.GameState;

public sealed partial class SoldeLix : TypeModel {
    /// <summary>
    /// Dispatch point of the model. The key picks the target type, and value is the instance to
    /// fill or null. This method reads nothing from source itself: only the chosen overload
    /// consumes it. Because each case uses an explicit cast, a non-null value whose runtime type
    /// does not fit the key's type throws InvalidCastException before any byte is read.
    /// </summary>
    protected override object Deserialize(int key, object value, ProtoReader source) {
        // Keys run contiguously from 0 to 238, so each key is simply the position of its type in
        // this list. Renumbering or inserting a case changes which Read overload an existing key
        // reaches.
        switch (key) {
            // Keys 0 to 2 are the three seat classes. IPlayerSeat is reached separately at key
            // 205, so the concrete and the general forms go through different keys and different
            // overloads.
            case 0: return Read((RentaBex.PlayReal.Plugin.Domain.Players.DistantPlayerSeat)value, source);
            case 1: return Read((RentaBex.PlayReal.Plugin.Domain.Players.LocalPlayerSeat)value, source);
            case 2: return Read((RentaBex.PlayReal.Plugin.Domain.Players.RobotPlayerSeat)value, source);
            // Full qualification is required here. Message exists both in this namespace and as
            // com.zenmerix.async.Message (key 161), and both namespaces are imported, so a bare
            // name would be ambiguous. The same applies to Type (211 and 215) and the other repeated
            // short names.
            case 3: return Read((RentaBex.PlayReal.Game.Domain.Message.Message)value, source);
            // Keys 4 to 8 cover the Game.Domain.GameState.Events types, including BaseEvent at 7.
            // IEvent from the plugin GameState namespace is reached separately at key 208.
            case 4: return Read((RentaBex.PlayReal.Game.Domain.GameState.Events.GameInitialized)value, source);
            case 5: return Read((RentaBex.PlayReal.Game.Domain.GameState.Events.MovePawn)value, source);
            case 6: return Read((RentaBex.PlayReal.Game.Domain.GameState.Events.TemplateEvent)value, source);
            case 7: return Read((RentaBex.PlayReal.Game.Domain.GameState.Events.BaseEvent)value, source);
            case 8: return Read((RentaBex.PlayReal.Game.Domain.GameState.Events.PlayerChange)value, source);
            // Keys 9 to 31 are the com.zenmerix root types. Player here is a different type from
            // the plugin's seat classes at keys 0 to 2. The namespace in the cast decides which
            // Read overload is selected.
            case 9: return Read((com.zenmerix.Player)value, source);
            case 10: return Read((com.zenmerix.GameData)value, source);
            case 11: return Read((com.zenmerix.PlayerPreferences)value, source);
            case 12: return Read((com.zenmerix.Table)value, source);
            case 13: return Read((com.zenmerix.Client)value, source);
            case 14: return Read((com.zenmerix.Buddy)value, source);
            case 15: return Read((com.zenmerix.BuddyList)value, source);
            case 16: return Read((com.zenmerix.Avatar)value, source);
            case 17: return Read((com.zenmerix.Rank)value, source);
            case 18: return Read((com.zenmerix.PlayerRankingUpdate)value, source);
            case 19: return Read((com.zenmerix.RankingUpdate)value, source);
            case 20: return Read((com.zenmerix.FinalScore)value, source);
            case 21: return Read((com.zenmerix.GameRankingInfo)value, source);
            case 22: return Read((com.zenmerix.GameOutcome)value, source);
            case 23: return Read((com.zenmerix.PlayerAchievement)value, source);
            case 24: return Read((com.zenmerix.Achievement)value, source);
            case 25: return Read((com.zenmerix.PlayerAchievementUpdate)value, source);
            case 26: return Read((com.zenmerix.AchievementUpdate)value, source);
            case 27: return Read((com.zenmerix.AccessRights)value, source);
            case 28: return Read((com.zenmerix.Invitation)value, source);
            case 29: return Read((com.zenmerix.RematchData)value, source);
            // IGameDetails and IPlayer are cast like the concrete types, so overload resolution
            // picks the Read that takes that declared type. The caller must pass null or an
            // instance assignable to it.
            case 30: return Read((com.zenmerix.IGameDetails)value, source);
            case 31: return Read((com.zenmerix.IPlayer)value, source);
            // Keys 32 to 49 are the com.zenmerix.game.push types. Devices at 32 and its nested
            // Devices.Type at 215 are separate keys, and only the nested one takes the
            // null-tolerant enum path.
            case 32: return Read((com.zenmerix.game.push.Devices)value, source);
            case 33: return Read((com.zenmerix.game.push.Device)value, source);
            case 34: return Read((com.zenmerix.game.push.DeviceType)value, source);
            case 35: return Read((com.zenmerix.game.push.Notification)value, source);
            case 36: return Read((com.zenmerix.game.push.PushToDevice)value, source);
            case 37: return Read((com.zenmerix.game.push.Error)value, source);
            case 38: return Read((com.zenmerix.game.push.RegisterPushObject)value, source);
            case 39: return Read((com.zenmerix.game.push.PushObjectRegistration)value, source);
            case 40: return Read((com.zenmerix.game.push.UnregisterPushObject)value, source);
            case 41: return Read((com.zenmerix.game.push.PushObjectUnregistered)value, source);
            case 42: return Read((com.zenmerix.game.push.EnablePushNotification)value, source);
            case 43: return Read((com.zenmerix.game.push.PushRegistration)value, source);
            case 44: return Read((com.zenmerix.game.push.PushContext)value, source);
            case 45: return Read((com.zenmerix.game.push.SteamPushRegistration)value, source);
            case 46: return Read((com.zenmerix.game.push.SteamPushContext)value, source);
            case 47: return Read((com.zenmerix.game.push.TokenMessage)value, source);
            case 48: return Read((com.zenmerix.game.push.InvalidTokenMessage)value, source);
            case 49: return Read((com.zenmerix.game.push.TokenChangedMessage)value, source);
            // The @ prefix only escapes the identifier. com.zenmerix.@async names the same
            // namespace as the com.zenmerix.async using directive.
            case 50: return Read((com.zenmerix.@async.Session)value, source);
            // Keys 50 to 204 are the com.zenmerix.async types: session data, the many request
            // messages and their payload types. The exceptions are keys 195 and 196, which are
            // enums.
            case 51: return Read((com.zenmerix.@async.AutomatchGameData)value, source);
            case 52: return Read((com.zenmerix.@async.StatusReport)value, source);
            case 53: return Read((com.zenmerix.@async.NotificationData)value, source);
            case 54: return Read((com.zenmerix.@async.AsyncBuddy)value, source);
            case 55: return Read((com.zenmerix.@async.AsyncBuddyList)value, source);
            case 56: return Read((com.zenmerix.@async.AsyncIgnore)value, source);
            case 57: return Read((com.zenmerix.@async.AsyncIgnoreList)value, source);
            case 58: return Read((com.zenmerix.@async.KarmaUpdate)value, source);
            case 59: return Read((com.zenmerix.@async.Packet)value, source);
            case 60: return Read((com.zenmerix.@async.AsyncAuthRequest)value, source);
            case 61: return Read((com.zenmerix.@async.AsyncUnlinkDeviceRequest)value, source);
            case 62: return Read((com.zenmerix.@async.AsyncDeviceUnlinkedRequest)value, source);
            case 63: return Read((com.zenmerix.@async.AsyncConnectedRequest)value, source);
            case 64: return Read((com.zenmerix.@async.AsyncConnectionErrorRequest)value, source);
            case 65: return Read((com.zenmerix.@async.AsyncDisconnectRequest)value, source);
            case 66: return Read((com.zenmerix.@async.EngageGameRequest)value, source);
            case 67: return Read((com.zenmerix.@async.GameEngagedRequest)value, source);
            case 68: return Read((com.zenmerix.@async.DisengageGameRequest)value, source);
            case 69: return Read((com.zenmerix.@async.GameDisengagedRequest)value, source);
            case 70: return Read((com.zenmerix.@async.GameCreatedRequest)value, source);
            case 71: return Read((com.zenmerix.@async.EngageGameWithFriendsRequest)value, source);
            case 72: return Read((com.zenmerix.@async.PlayerJoinedRequest)value, source);
            case 73: return Read((com.zenmerix.@async.AskServerStatisticsRequest)value, source);
            case 74: return Read((com.zenmerix.@async.ServerStatisticsRequest)value, source);
            case 75: return Read((com.zenmerix.@async.EstimateGameEngagementDurationRequest)value, source);
            case 76: return Read((com.zenmerix.@async.GameEngagementDurationEstimationRequest)value, source);
            case 77: return Read((com.zenmerix.@async.ActionRequiredRequest)value, source);
            case 78: return Read((com.zenmerix.@async.CommitActionRequest)value, source);
            case 79: return Read((com.zenmerix.@async.ActionCommitedRequest)value, source);
            case 80: return Read((com.zenmerix.@async.MulticastDataRequest)value, source);
            case 81: return Read((com.zenmerix.@async.ClientDataRequest)value, source);
            case 82: return Read((com.zenmerix.@async.MulticastChatRequest)value, source);
            case 83: return Read((com.zenmerix.@async.ClientChatRequest)value, source);
            case 84: return Read((com.zenmerix.@async.ClientChatBlockedRequest)value, source);
            case 85: return Read((com.zenmerix.@async.GetChatHistoryRequest)value, source);
            case 86: return Read((com.zenmerix.@async.ChatHistoryEntry)value, source);
            case 87: return Read((com.zenmerix.@async.ClientChatHistoryRequest)value, source);
            case 88: return Read((com.zenmerix.@async.PlayerTimeoutRequest)value, source);
            case 89: return Read((com.zenmerix.@async.ErrorRequest)value, source);
            case 90: return Read((com.zenmerix.@async.PlayerPresenceUpdateRequest)value, source);
            case 91: return Read((com.zenmerix.@async.GameOverRequest)value, source);
            case 92: return Read((com.zenmerix.@async.GameOutcomeRequest)value, source);
            case 93: return Read((com.zenmerix.@async.GameOutcomeConfirmationRequest)value, source);
            case 94: return Read((com.zenmerix.@async.GameAbortRequest)value, source);
            case 95: return Read((com.zenmerix.@async.GameAbortedRequest)value, source);
            case 96: return Read((com.zenmerix.@async.GameAbortedConfirmationRequest)value, source);
            case 97: return Read((com.zenmerix.@async.GameForfeitRequest)value, source);
            case 98: return Read((com.zenmerix.@async.GameForfeitedRequest)value, source);
            case 99: return Read((com.zenmerix.@async.WaitingMessagesRequest)value, source);
            case 100: return Read((com.zenmerix.@async.WhatsNewPussycatRequest)value, source);
            case 101: return Read((com.zenmerix.@async.GameStatusReportRequest)value, source);
            case 102: return Read((com.zenmerix.@async.AsyncBuddyListRequest)value, source);
            case 103: return Read((com.zenmerix.@async.AsyncBuddyListContentRequest)value, source);
            case 104: return Read((com.zenmerix.@async.AsyncBuddyPresencePartialUpdateRequest)value, source);
            case 105: return Read((com.zenmerix.@async.AsyncBuddyManagementRequest)value, source);
            case 106: return Read((com.zenmerix.@async.AsyncBuddyAddedRequest)value, source);
            case 107: return Read((com.zenmerix.@async.AsyncBuddyRemovedRequest)value, source);
            case 108: return Read((com.zenmerix.@async.SubscribePresenceServiceRequest)value, source);
            case 109: return Read((com.zenmerix.@async.UnsubscribePresenceServiceRequest)value, source);
            case 110: return Read((com.zenmerix.@async.RegisterPresenceRequest)value, source);
            case 111: return Read((com.zenmerix.@async.UnregisterPresenceRequest)value, source);
            case 112: return Read((com.zenmerix.@async.SwitchedToGameRequest)value, source);
            case 113: return Read((com.zenmerix.@async.EnterLobbyRequest)value, source);
            case 114: return Read((com.zenmerix.@async.LobbyEnteredRequest)value, source);
            case 115: return Read((com.zenmerix.@async.ExitLobbyRequest)value, source);
            case 116: return Read((com.zenmerix.@async.LobbyExitedRequest)value, source);
            case 117: return Read((com.zenmerix.@async.LobbyPlayerListRequest)value, source);
            case 118: return Read((com.zenmerix.@async.AskPlayerInfoRequest)value, source);
            case 119: return Read((com.zenmerix.@async.LobbyPlayerInfoRequest)value, source);
            case 120: return Read((com.zenmerix.@async.LobbyCreateGameRequest)value, source);
            case 121: return Read((com.zenmerix.@async.LobbyGameCreatedRequest)value, source);
            case 122: return Read((com.zenmerix.@async.LobbyGameListRequest)value, source);
            // GameList sits among the lobby requests at key 123. Key order follows this list
            // alone, not any grouping by name or namespace.
            case 123: return Read((com.zenmerix.@async.GameList)value, source);
            case 124: return Read((com.zenmerix.@async.LobbyJoinGameRequest)value, source);
            case 125: return Read((com.zenmerix.@async.LobbyNewPlayerRequest)value, source);
            case 126: return Read((com.zenmerix.@async.LobbyJoinDeniedRequest)value, source);
            case 127: return Read((com.zenmerix.@async.LobbyLeaveGameRequest)value, source);
            case 128: return Read((com.zenmerix.@async.LobbyPlayerLeftGameRequest)value, source);
            case 129: return Read((com.zenmerix.@async.PlayerReplacedRequest)value, source);
            case 130: return Read((com.zenmerix.@async.LeaveSyncGameRequest)value, source);
            case 131: return Read((com.zenmerix.@async.ResumeSyncGameRequest)value, source);
            case 132: return Read((com.zenmerix.@async.AnswerInvitationRequest)value, source);
            case 133: return Read((com.zenmerix.@async.InvitationAnsweredRequest)value, source);
            case 134: return Read((com.zenmerix.@async.PauseClockRequest)value, source);
            case 135: return Read((com.zenmerix.@async.ClockPausedRequest)value, source);
            case 136: return Read((com.zenmerix.@async.ResumeClockRequest)value, source);
            case 137: return Read((com.zenmerix.@async.ClockResumedRequest)value, source);
            case 138: return Read((com.zenmerix.@async.GetClocksRequest)value, source);
            case 139: return Read((com.zenmerix.@async.ClocksStatusRequest)value, source);
            case 140: return Read((com.zenmerix.@async.AsyncIgnoreListRequest)value, source);
            case 141: return Read((com.zenmerix.@async.AsyncIgnoreListContentRequest)value, source);
            case 142: return Read((com.zenmerix.@async.AsyncIgnoreManagementRequest)value, source);
            case 143: return Read((com.zenmerix.@async.AsyncIgnoreAddedRequest)value, source);
            case 144: return Read((com.zenmerix.@async.AsyncIgnoreRemovedRequest)value, source);
            case 145: return Read((com.zenmerix.@async.UserDataUpdateRequiredRequest)value, source);
            case 146: return Read((com.zenmerix.@async.UpdateUserDataRequest)value, source);
            case 147: return Read((com.zenmerix.@async.UserDataUpdatedRequest)value, source);
            case 148: return Read((com.zenmerix.@async.SubscribeToObservableGameListRequest)value, source);
            case 149: return Read((com.zenmerix.@async.SubscribedToObservableGameListRequest)value, source);
            case 150: return Read((com.zenmerix.@async.ObservableGameListRequest)value, source);
            case 151: return Read((com.zenmerix.@async.StartObserveGameRequest)value, source);
            case 152: return Read((com.zenmerix.@async.StopObserveGameRequest)value, source);
            case 153: return Read((com.zenmerix.@async.GameObservedRequest)value, source);
            case 154: return Read((com.zenmerix.@async.GameNotification)value, source);
            case 155: return Read((com.zenmerix.@async.SmallPlayer)value, source);
            case 156: return Read((com.zenmerix.@async.GameDetails)value, source);
            case 157: return Read((com.zenmerix.@async.GameConfiguration)value, source);
            case 158: return Read((com.zenmerix.@async.GameClock)value, source);
            case 159: return Read((com.zenmerix.@async.InvitationDetails)value, source);
            case 160: return Read((com.zenmerix.@async.PlayerPregameData)value, source);
            case 161: return Read((com.zenmerix.@async.Message)value, source);
            case 162: return Read((com.zenmerix.@async.TableRequest)value, source);
            case 163: return Read((com.zenmerix.@async.ChatRequest)value, source);
            case 164: return Read((com.zenmerix.@async.AuthRequest)value, source);
            case 165: return Read((com.zenmerix.@async.DisconnectRequest)value, source);
            case 166: return Read((com.zenmerix.@async.TableListRequest)value, source);
            case 167: return Read((com.zenmerix.@async.LurkRequest)value, source);
            case 168: return Read((com.zenmerix.@async.PlayerInfoRequest)value, source);
            case 169: return Read((com.zenmerix.@async.FindInfoRequest)value, source);
            case 170: return Read((com.zenmerix.@async.StartGameRequest)value, source);
            case 171: return Read((com.zenmerix.@async.CompressedTableList)value, source);
            case 172: return Read((com.zenmerix.@async.CompressedTableListRequest)value, source);
            case 173: return Read((com.zenmerix.@async.BuddyListRequest)value, source);
            case 174: return Read((com.zenmerix.@async.YourTurnRequest)value, source);
            case 175: return Read((com.zenmerix.@async.OKRequest)value, source);
            case 176: return Read((com.zenmerix.@async.EndMatchRequest)value, source);
            case 177: return Read((com.zenmerix.@async.NewPlayerRequest)value, source);
            case 178: return Read((com.zenmerix.@async.LeaveGameRequest)value, source);
            case 179: return Read((com.zenmerix.@async.ChangeVisibilityRequest)value, source);
            case 180: return Read((com.zenmerix.@async.InitiateInvitationRequest)value, source);
            case 181: return Read((com.zenmerix.@async.InvitationRequest)value, source);
            case 182: return Read((com.zenmerix.@async.InvitationCancelledRequest)value, source);
            case 183: return Read((com.zenmerix.@async.InvitationDeniedRequest)value, source);
            case 184: return Read((com.zenmerix.@async.InvitationAcceptedRequest)value, source);
            case 185: return Read((com.zenmerix.@async.RematchAcceptRequest)value, source);
            case 186: return Read((com.zenmerix.@async.RematchAcceptedRequest)value, source);
            case 187: return Read((com.zenmerix.@async.RematchInvitationRequest)value, source);
            case 188: return Read((com.zenmerix.@async.UserAgentRequest)value, source);
            case 189: return Read((com.zenmerix.@async.LobbyContentRequest)value, source);
            case 190: return Read((com.zenmerix.@async.HotswapTableRequest)value, source);
            case 191: return Read((com.zenmerix.@async.KickRequest)value, source);
            case 192: return Read((com.zenmerix.@async.RefreshRightsRequest)value, source);
            case 193: return Read((com.zenmerix.@async.PlayerInfoChangedRequest)value, source);
            // PingRequest at 194 is the last plain cast before the two inline enum keys.
            case 194: return Read((com.zenmerix.@async.PingRequest)value, source);
            // Enums are value types, and unboxing null into one throws NullReferenceException.
            // Every enum case therefore tests for null first and starts from the enum's default,
            // its zero value, instead. The same pattern is used at keys 196, 209 to 213, 215 and 221,
            // and by the ReadXxx readers that the enum keys from 222 on call.
            case 195: return Read((value != null) ? ((com.zenmerix.@async.GameStatus)value) : (default(com.zenmerix.@async.GameStatus)), source);
            // Worked case: with value null the expression yields default(ErrorCode), numerically
            // 0, so Read starts from ErrorCode 0. With a boxed ErrorCode, unboxing passes that
            // same value on.
            case 196: return Read((value != null) ? ((com.zenmerix.@async.ErrorCode)value) : (default(com.zenmerix.@async.ErrorCode)), source);
            // Keys 197 to 204 return to plain casts for the async session, token, credential,
            // address, payload, contact and player types.
            case 197: return Read((com.zenmerix.@async.PlayerSession)value, source);
            case 198: return Read((com.zenmerix.@async.PartnerToken)value, source);
            case 199: return Read((com.zenmerix.@async.Credentials)value, source);
            case 200: return Read((com.zenmerix.@async.Address)value, source);
            case 201: return Read((com.zenmerix.@async.EmbeddedPayload)value, source);
            case 202: return Read((com.zenmerix.@async.ContactList)value, source);
            case 203: return Read((com.zenmerix.@async.ContactLists)value, source);
            case 204: return Read((com.zenmerix.@async.SteamPlayer)value, source);
            // Keys 205 to 208 are the plugin's Players, Message and GameState types. They are cast
            // like the concrete types, so null reaches Read unchanged.
            case 205: return Read((RentaBex.PlayReal.Plugin.Domain.Players.IPlayerSeat)value, source);
            case 206: return Read((RentaBex.PlayReal.Plugin.Domain.Message.IMessage)value, source);
            case 207: return Read((RentaBex.PlayReal.Plugin.Domain.GameState.GameStateBase)value, source);
            case 208: return Read((RentaBex.PlayReal.Plugin.Domain.GameState.IEvent)value, source);
            // MessageType comes from the same Game.Domain.Message namespace as the Message class
            // at key 3, but as an enum it uses the null-tolerant conditional form.
            case 209: return Read((value != null) ? ((RentaBex.PlayReal.Game.Domain.Message.MessageType)value) : (default(RentaBex.PlayReal.Game.Domain.Message.MessageType)), source);
            case 210: return Read((value != null) ? ((com.zenmerix.GameRankingInfo.RankingUpdateCondition)value) : (default(com.zenmerix.GameRankingInfo.RankingUpdateCondition)), source);
            case 211: return Read((value != null) ? ((com.zenmerix.Achievement.Type)value) : (default(com.zenmerix.Achievement.Type)), source);
            case 212: return Read((value != null) ? ((com.zenmerix.Achievement.Unicity)value) : (default(com.zenmerix.Achievement.Unicity)), source);
            case 213: return Read((value != null) ? ((com.zenmerix.Achievement.Status)value) : (default(com.zenmerix.Achievement.Status)), source);
            // Key 214 sits between the enum keys 213 and 215 but is a plain cast with no null
            // test, so it follows the same rules as the message cases above.
            case 214: return Read((com.zenmerix.AccessRights.Right)value, source);
            case 215: return Read((value != null) ? ((com.zenmerix.game.push.Devices.Type)value) : (default(com.zenmerix.game.push.Devices.Type)), source);
            // Keys 216 to 220 are nested types of AutomatchGameData, StatusReport and
            // AsyncAuthRequest, all handled with plain casts.
            case 216: return Read((com.zenmerix.@async.AutomatchGameData.OnlineFeature)value, source);
            case 217: return Read((com.zenmerix.@async.AutomatchGameData.Requirement)value, source);
            case 218: return Read((com.zenmerix.@async.AutomatchGameData.Property)value, source);
            case 219: return Read((com.zenmerix.@async.StatusReport.PlayerClock)value, source);
            case 220: return Read((com.zenmerix.@async.AsyncAuthRequest.UserAgent)value, source);
            case 221: return Read((value != null) ? ((com.zenmerix.@async.AsyncConnectionErrorRequest.ConnectionError)value) : (default(com.zenmerix.@async.AsyncConnectionErrorRequest.ConnectionError)), source);
            // From here most enum keys delegate to named readers and pass value uncast. No cast,
            // and so no cast exception, happens in this method for those keys.
            case 222: return ReadPlayerStatus(value, source);
            case 223: return Read((com.zenmerix.@async.WaitingMessagesRequest.GameMessages)value, source);
            case 224: return ReadBuddyOperation(value, source);
            case 225: return ReadJoinError(value, source);
            case 226: return ReadIgnoreOperation(value, source);
            case 227: return ReadGameObservedStatus(value, source);
            case 228: return ReadGameNotificationEvent(value, source);
            case 229: return ReadGameMode(value, source);
            case 230: return ReadObservers(value, source);
            // Keys 223, 231, 233 and 236 sit among the delegated enum keys but use plain casts,
            // like this one for InvitationDetails.Confirmation.
            case 231: return Read((com.zenmerix.@async.InvitationDetails.Confirmation)value, source);
            case 232: return ReadTableRequestType(value, source);
            case 233: return Read((com.zenmerix.@async.TableRequest.GameDetail)value, source);
            case 234: return ReadBuddyListAction(value, source);
            case 235: return ReadBuddyListKind(value, source);
            // Value is a nested type of AutomatchGameData, like OnlineFeature, Requirement and
            // Property at 216 to 218. RequirementFunction and RequirementType follow at 237 and
            // 238 through named readers.
            case 236: return Read((com.zenmerix.@async.AutomatchGameData.Value)value, source);
            case 237: return ReadRequirementFunction(value, source);
            case 238: return ReadRequirementType(value, source);
            // An unknown key, such as 239 or -1, produces null instead of throwing. The reader is
            // not touched, so its position is unchanged, and the caller has to recognise the null
            // result itself.
            default: return null;
        }
    }

    /// <summary>
    /// Returns the result of Read for GameStatus as a boxed object. A null value becomes
    /// default(GameStatus), so a call with null and a call with a boxed GameStatus of numeric value
    /// 0 reach Read with the same argument. This is the same conversion key 195 performs inline.
    /// </summary>
    internal static object ReadGameStatus(object value, ProtoReader source) {
        if (value != null) {
            return Read((com.zenmerix.@async.GameStatus)value, source);
        }
        // Reached only when value is null. default(GameStatus) is 0 cast to the enum, whether or
        // not the enum declares a member with that value.
        return Read(default(com.zenmerix.@async.GameStatus), source);
    }

    /// <summary>
    /// Same null rule as ReadGameStatus, for the top-level ErrorCode of key 196. This is not
    /// ErrorRequest.ErrorCode, which is a separate nested enum.
    /// </summary>
    internal static object ReadErrorCode(object value, ProtoReader source) {
        if (value != null) {
            return Read((com.zenmerix.@async.ErrorCode)value, source);
        }
        // For null, Read receives ErrorCode 0.
        return Read(default(com.zenmerix.@async.ErrorCode), source);
    }

    /// <summary>
    /// Same steps as ReadGameStatus, for the enum that key 209 converts inline.
    /// </summary>
    internal static object ReadMessageType(object value, ProtoReader source) {
        if (value != null) {
            return Read((RentaBex.PlayReal.Game.Domain.Message.MessageType)value, source);
        }
        return Read(default(RentaBex.PlayReal.Game.Domain.Message.MessageType), source);
    }

    /// <summary>
    /// RankingUpdateCondition is nested in GameRankingInfo (key 21). This reader matches the inline
    /// expression at key 210, and null yields the condition with value 0.
    /// </summary>
    internal static object ReadRankingUpdateCondition(object value, ProtoReader source) {
        if (value != null) {
            return Read((com.zenmerix.GameRankingInfo.RankingUpdateCondition)value, source);
        }
        return Read(default(com.zenmerix.GameRankingInfo.RankingUpdateCondition), source);
    }

    /// <summary>
    /// Achievement has three nested enums, Type, Unicity and Status, at keys 211 to 213, and each
    /// has its own reader. The three readers share one shape but not one type, so each calls a
    /// different Read overload.
    /// </summary>
    internal static object ReadAchievementType(object value, ProtoReader source) {
        if (value != null) {
            return Read((com.zenmerix.Achievement.Type)value, source);
        }
        return Read(default(com.zenmerix.Achievement.Type), source);
    }

    /// <summary>
    /// Same steps for Achievement.Unicity: null gives Unicity 0, and a boxed Unicity keeps its
    /// value.
    /// </summary>
    internal static object ReadAchievementUnicity(object value, ProtoReader source) {
        if (value != null) {
            return Read((com.zenmerix.Achievement.Unicity)value, source);
        }
        return Read(default(com.zenmerix.Achievement.Unicity), source);
    }

    /// <summary>
    /// Same steps for Achievement.Status: null gives Status 0, and a boxed Status keeps its value.
    /// </summary>
    internal static object ReadAchievementStatus(object value, ProtoReader source) {
        if (value != null) {
            return Read((com.zenmerix.Achievement.Status)value, source);
        }
        return Read(default(com.zenmerix.Achievement.Status), source);
    }

    /// <summary>
    /// Devices.Type (key 215) is a different type from Achievement.Type despite the shared short
    /// name. The full namespace path in each cast selects the right overload.
    /// </summary>
    internal static object ReadDevicesType(object value, ProtoReader source) {
        if (value != null) {
            return Read((com.zenmerix.game.push.Devices.Type)value, source);
        }
        return Read(default(com.zenmerix.game.push.Devices.Type), source);
    }

    /// <summary>
    /// ConnectionError is nested in AsyncConnectionErrorRequest (key 64) and is converted inline at
    /// key 221. This reader repeats that conversion, so null gives ConnectionError 0.
    /// </summary>
    internal static object ReadConnectionError(object value, ProtoReader source) {
        if (value != null) {
            return Read((com.zenmerix.@async.AsyncConnectionErrorRequest.ConnectionError)value, source);
        }
        return Read(default(com.zenmerix.@async.AsyncConnectionErrorRequest.ConnectionError), source);
    }
}
