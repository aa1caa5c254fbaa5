public sealed partial class SoldeLix : ProtoBuf.Meta.TypeModel
{
    /// <summary>
    /// Maps each type to its serializer slot. Several types may share one slot, but each type can
    /// appear only once, because Dictionary.Add throws ArgumentException on a repeated key. An
    /// enum's slot number is also the Deserialize case that calls its reader. For example,
    /// PlayerTimeoutRequest.PlayerStatus is 222 here and case 222 calls ReadPlayerStatus. Keep the
    /// number here and that case in step.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<System.Type, int> knownTypes;

    /// <summary>
    /// Turns the loosely typed value into a PlayerTimeoutRequest.PlayerStatus, the enum registered
    /// in knownTypes at 222, and passes it with the reader to the typed Read overload. The result
    /// of that call is returned as object. The method keeps no state of its own; value and reader
    /// flow straight through.
    /// </summary>
    internal static object ReadPlayerStatus(object value, ProtoBuf.ProtoReader reader)
    {
        // The null test has to come before the cast, because unboxing a null object to an enum
        // throws NullReferenceException instead of producing a default.
        if (value != null)
        {
            // The cast fixes the argument's static type, which is what makes the compiler bind
            // this call to the Read overload for PlayerStatus. An object holding a boxed value of
            // an unrelated type throws InvalidCastException here, before Read is reached.
            return Read((com.zenmerix.async.PlayerTimeoutRequest.PlayerStatus)value, reader);
        }
        // With no value, Read gets default(PlayerStatus), the enum's zero value, which exists even
        // when the enum declares no member equal to zero.
        return Read(default(com.zenmerix.async.PlayerTimeoutRequest.PlayerStatus), reader);
    }

    /// <summary>
    /// Same pattern as ReadPlayerStatus, for slot 224 (AsyncBuddyManagementRequest.Operation). A
    /// null value falls back to the enum's zero value.
    /// </summary>
    internal static object ReadBuddyOperation(object value, ProtoBuf.ProtoReader reader)
    {
        // Both branches call the same Read overload and differ only in where the enum argument
        // comes from: the unboxed value or the zero value.
        if (value != null)
        {
            // As in ReadPlayerStatus, this cast is also what selects the Read overload, so it must
            // name AsyncBuddyManagementRequest.Operation exactly.
            return Read((com.zenmerix.async.AsyncBuddyManagementRequest.Operation)value, reader);
        }
        return Read(default(com.zenmerix.async.AsyncBuddyManagementRequest.Operation), reader);
    }

    /// <summary>
    /// Reader for LobbyJoinDeniedRequest.JoinError, registered at 225, built on the same
    /// unbox-or-default pattern as ReadPlayerStatus. Whatever Read returns is handed back as
    /// object.
    /// </summary>
    internal static object ReadJoinError(object value, ProtoBuf.ProtoReader reader)
    {
        // A null value skips the cast, which would otherwise throw NullReferenceException.
        if (value != null)
        {
            return Read((com.zenmerix.async.LobbyJoinDeniedRequest.JoinError)value, reader);
        }
        // Without a value, Read receives default(JoinError), the zero value of this enum.
        return Read(default(com.zenmerix.async.LobbyJoinDeniedRequest.JoinError), reader);
    }

    /// <summary>
    /// Same pattern, for slot 226 (AsyncIgnoreManagementRequest.Operation). This is a different
    /// enum from the buddy Operation in ReadBuddyOperation, even though the names match.
    /// </summary>
    internal static object ReadIgnoreOperation(object value, ProtoBuf.ProtoReader reader)
    {
        // The cast and the default below must name the same enum type; otherwise the two branches
        // would call different Read overloads for what should be one field.
        if (value != null)
        {
            return Read((com.zenmerix.async.AsyncIgnoreManagementRequest.Operation)value, reader);
        }
        return Read(default(com.zenmerix.async.AsyncIgnoreManagementRequest.Operation), reader);
    }

    /// <summary>
    /// Reader for GameObservedRequest.Status at 227. This Status is a different type from
    /// Achievement.Status at 213, and only the one named here is unboxed and read.
    /// </summary>
    internal static object ReadGameObservedStatus(object value, ProtoBuf.ProtoReader reader)
    {
        // Null cannot be unboxed, so it goes to the default branch instead.
        if (value != null)
        {
            return Read((com.zenmerix.async.GameObservedRequest.Status)value, reader);
        }
        // The zero value of GameObservedRequest.Status is passed when there is no value.
        return Read(default(com.zenmerix.async.GameObservedRequest.Status), reader);
    }

    /// <summary>
    /// Reader for GameNotification.Event at 228; GameNotification itself is registered at 154.
    /// </summary>
    internal static object ReadGameNotificationEvent(object value, ProtoBuf.ProtoReader reader)
    {
        if (value != null)
        {
            // The unboxing cast picks the Read overload for GameNotification.Event at compile
            // time.
            return Read((com.zenmerix.async.GameNotification.Event)value, reader);
        }
        return Read(default(com.zenmerix.async.GameNotification.Event), reader);
    }

    /// <summary>
    /// Reader for GameConfiguration.GameMode at 229. GameConfiguration, at 157, has two enums read
    /// this way, GameMode and Observers, at the consecutive slots 229 and 230.
    /// </summary>
    internal static object ReadGameMode(object value, ProtoBuf.ProtoReader reader)
    {
        if (value != null)
        {
            return Read((com.zenmerix.async.GameConfiguration.GameMode)value, reader);
        }
        return Read(default(com.zenmerix.async.GameConfiguration.GameMode), reader);
    }

    /// <summary>
    /// Reader for GameConfiguration.Observers at 230, the second enum of GameConfiguration after
    /// GameMode.
    /// </summary>
    internal static object ReadObservers(object value, ProtoBuf.ProtoReader reader)
    {
        if (value != null)
        {
            return Read((com.zenmerix.async.GameConfiguration.Observers)value, reader);
        }
        // default(Observers) is the enum's zero value.
        return Read(default(com.zenmerix.async.GameConfiguration.Observers), reader);
    }

    /// <summary>
    /// Reader for TableRequest.Type at 232. Three other nested types are also named Type:
    /// Achievement.Type at 211, Devices.Type at 215 and Requirement.Type at 238. Each has its own
    /// slot, and only this one is read here.
    /// </summary>
    internal static object ReadTableRequestType(object value, ProtoBuf.ProtoReader reader)
    {
        if (value != null)
        {
            // The full nested name in the cast decides which Read overload runs, so the short name
            // Type alone would not say which enum is meant.
            return Read((com.zenmerix.async.TableRequest.Type)value, reader);
        }
        return Read(default(com.zenmerix.async.TableRequest.Type), reader);
    }

    /// <summary>
    /// Reader for BuddyListRequest.Action at 234. BuddyListRequest, at 173, has two enums read this
    /// way, Action and Kind at 235.
    /// </summary>
    internal static object ReadBuddyListAction(object value, ProtoBuf.ProtoReader reader)
    {
        if (value != null)
        {
            return Read((com.zenmerix.async.BuddyListRequest.Action)value, reader);
        }
        return Read(default(com.zenmerix.async.BuddyListRequest.Action), reader);
    }

    /// <summary>
    /// Reader for BuddyListRequest.Kind at 235, the slot right after Action.
    /// </summary>
    internal static object ReadBuddyListKind(object value, ProtoBuf.ProtoReader reader)
    {
        if (value != null)
        {
            return Read((com.zenmerix.async.BuddyListRequest.Kind)value, reader);
        }
        return Read(default(com.zenmerix.async.BuddyListRequest.Kind), reader);
    }

    /// <summary>
    /// Reader for AutomatchGameData.Requirement.Function at 237. The enum sits two levels deep:
    /// inside Requirement, registered at 217, which is inside AutomatchGameData, registered at 51.
    /// </summary>
    internal static object ReadRequirementFunction(object value, ProtoBuf.ProtoReader reader)
    {
        if (value != null)
        {
            // The cast spells out both levels of nesting; it is unboxing to this enum that routes
            // the call to its Read overload.
            return Read((com.zenmerix.async.AutomatchGameData.Requirement.Function)value, reader);
        }
        return Read(default(com.zenmerix.async.AutomatchGameData.Requirement.Function), reader);
    }

    /// <summary>
    /// Same pattern, for slot 238 (AutomatchGameData.Requirement.Type). This is distinct from
    /// TableRequest.Type in ReadTableRequestType.
    /// </summary>
    internal static object ReadRequirementType(object value, ProtoBuf.ProtoReader reader)
    {
        if (value != null)
        {
            // Unboxing to Requirement.Type, not TableRequest.Type, is what sends this call to the
            // overload for the automatch requirement.
            return Read((com.zenmerix.async.AutomatchGameData.Requirement.Type)value, reader);
        }
        return Read(default(com.zenmerix.async.AutomatchGameData.Requirement.Type), reader);
    }

    /// <summary>
    /// The instance holds no per-instance state. Every lookup goes through the static knownTypes,
    /// which the static constructor fills before any instance can be created.
    /// </summary>
    public SoldeLix()
    {
    }

    /// <summary>
    /// The serializer slot of a type, from knownTypes; -1 for a type the model does not know.
    /// </summary>
    protected override int GetKeyImpl(System.Type value)
    {
        // TryGetValue leaves key at 0 on a miss, so the conditional is what turns a miss into -1
        // rather than 0.
        int key;
        // Lookup is by exact Type: a subclass of a listed class gets -1 unless it is listed
        // itself. A null argument makes Dictionary.TryGetValue throw ArgumentNullException.
        return knownTypes.TryGetValue(value, out key) ? key : -1;
    }

    /// <summary>
    /// Runs once, before the first instance is created or any static member is used, so GetKeyImpl
    /// never sees an unfilled knownTypes. A duplicate Add would throw here, surface as
    /// TypeInitializationException and leave the whole type unusable.
    /// </summary>
    static SoldeLix()
    {
        // 239 equals the number of Add calls below, so filling the table never makes it grow.
        // Adding a type without raising this number only costs a resize, not correctness.
        knownTypes = new System.Collections.Generic.Dictionary<System.Type, int>(239);
        // The three seat classes share 205 with IPlayerSeat, registered further down, so
        // GetKeyImpl gives each concrete seat the same slot as that interface: four types on one
        // slot.
        knownTypes.Add(typeof(RentaBex.PlayReal.Plugin.Domain.Players.DistantPlayerSeat), 205);
        knownTypes.Add(typeof(RentaBex.PlayReal.Plugin.Domain.Players.LocalPlayerSeat), 205);
        knownTypes.Add(typeof(RentaBex.PlayReal.Plugin.Domain.Players.RobotPlayerSeat), 205);
        // This Message class shares 206 with the IMessage interface, although the two live in
        // different namespaces.
        knownTypes.Add(typeof(RentaBex.PlayReal.Game.Domain.Message.Message), 206);
        // These five event classes share 208 with IEvent below, so six types map to that one slot.
        knownTypes.Add(typeof(RentaBex.PlayReal.Game.Domain.GameState.Events.GameInitialized), 208);
        knownTypes.Add(typeof(RentaBex.PlayReal.Game.Domain.GameState.Events.MovePawn), 208);
        knownTypes.Add(typeof(RentaBex.PlayReal.Game.Domain.GameState.Events.TemplateEvent), 208);
        knownTypes.Add(typeof(RentaBex.PlayReal.Game.Domain.GameState.Events.BaseEvent), 208);
        knownTypes.Add(typeof(RentaBex.PlayReal.Game.Domain.GameState.Events.PlayerChange), 208);
        // From here the com.zenmerix types take consecutive slots starting at 9. No entry in this
        // table uses 0 through 8.
        knownTypes.Add(typeof(com.zenmerix.Player), 9);
        knownTypes.Add(typeof(com.zenmerix.GameData), 10);
        knownTypes.Add(typeof(com.zenmerix.PlayerPreferences), 11);
        knownTypes.Add(typeof(com.zenmerix.Table), 12);
        knownTypes.Add(typeof(com.zenmerix.Client), 13);
        knownTypes.Add(typeof(com.zenmerix.Buddy), 14);
        knownTypes.Add(typeof(com.zenmerix.BuddyList), 15);
        knownTypes.Add(typeof(com.zenmerix.Avatar), 16);
        knownTypes.Add(typeof(com.zenmerix.Rank), 17);
        knownTypes.Add(typeof(com.zenmerix.PlayerRankingUpdate), 18);
        knownTypes.Add(typeof(com.zenmerix.RankingUpdate), 19);
        knownTypes.Add(typeof(com.zenmerix.FinalScore), 20);
        knownTypes.Add(typeof(com.zenmerix.GameRankingInfo), 21);
        knownTypes.Add(typeof(com.zenmerix.GameOutcome), 22);
        knownTypes.Add(typeof(com.zenmerix.PlayerAchievement), 23);
        knownTypes.Add(typeof(com.zenmerix.Achievement), 24);
        knownTypes.Add(typeof(com.zenmerix.PlayerAchievementUpdate), 25);
        knownTypes.Add(typeof(com.zenmerix.AchievementUpdate), 26);
        knownTypes.Add(typeof(com.zenmerix.AccessRights), 27);
        knownTypes.Add(typeof(com.zenmerix.Invitation), 28);
        knownTypes.Add(typeof(com.zenmerix.RematchData), 29);
        // IGameDetails and IPlayer get their own slots, 30 and 31, rather than sharing one with
        // other types as the seat and event types do.
        knownTypes.Add(typeof(com.zenmerix.IGameDetails), 30);
        knownTypes.Add(typeof(com.zenmerix.IPlayer), 31);
        // The push types take the consecutive slots 32 through 49.
        knownTypes.Add(typeof(com.zenmerix.game.push.Devices), 32);
        knownTypes.Add(typeof(com.zenmerix.game.push.Device), 33);
        knownTypes.Add(typeof(com.zenmerix.game.push.DeviceType), 34);
        knownTypes.Add(typeof(com.zenmerix.game.push.Notification), 35);
        knownTypes.Add(typeof(com.zenmerix.game.push.PushToDevice), 36);
        knownTypes.Add(typeof(com.zenmerix.game.push.Error), 37);
        knownTypes.Add(typeof(com.zenmerix.game.push.RegisterPushObject), 38);
        knownTypes.Add(typeof(com.zenmerix.game.push.PushObjectRegistration), 39);
        knownTypes.Add(typeof(com.zenmerix.game.push.UnregisterPushObject), 40);
        knownTypes.Add(typeof(com.zenmerix.game.push.PushObjectUnregistered), 41);
        knownTypes.Add(typeof(com.zenmerix.game.push.EnablePushNotification), 42);
        knownTypes.Add(typeof(com.zenmerix.game.push.PushRegistration), 43);
        knownTypes.Add(typeof(com.zenmerix.game.push.PushContext), 44);
        knownTypes.Add(typeof(com.zenmerix.game.push.SteamPushRegistration), 45);
        knownTypes.Add(typeof(com.zenmerix.game.push.SteamPushContext), 46);
        knownTypes.Add(typeof(com.zenmerix.game.push.TokenMessage), 47);
        knownTypes.Add(typeof(com.zenmerix.game.push.InvalidTokenMessage), 48);
        knownTypes.Add(typeof(com.zenmerix.game.push.TokenChangedMessage), 49);
        // The async types run from 50 through 204 without gaps, one slot per type.
        knownTypes.Add(typeof(com.zenmerix.async.Session), 50);
        // AutomatchGameData has the most nested entries: OnlineFeature, Requirement and Property
        // at 216 to 218, and Value at 236. Requirement's own Function and Type follow at 237 and
        // 238.
        knownTypes.Add(typeof(com.zenmerix.async.AutomatchGameData), 51);
        knownTypes.Add(typeof(com.zenmerix.async.StatusReport), 52);
        knownTypes.Add(typeof(com.zenmerix.async.NotificationData), 53);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncBuddy), 54);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncBuddyList), 55);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncIgnore), 56);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncIgnoreList), 57);
        knownTypes.Add(typeof(com.zenmerix.async.KarmaUpdate), 58);
        knownTypes.Add(typeof(com.zenmerix.async.Packet), 59);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncAuthRequest), 60);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncUnlinkDeviceRequest), 61);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncDeviceUnlinkedRequest), 62);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncConnectedRequest), 63);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncConnectionErrorRequest), 64);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncDisconnectRequest), 65);
        knownTypes.Add(typeof(com.zenmerix.async.EngageGameRequest), 66);
        knownTypes.Add(typeof(com.zenmerix.async.GameEngagedRequest), 67);
        knownTypes.Add(typeof(com.zenmerix.async.DisengageGameRequest), 68);
        knownTypes.Add(typeof(com.zenmerix.async.GameDisengagedRequest), 69);
        knownTypes.Add(typeof(com.zenmerix.async.GameCreatedRequest), 70);
        knownTypes.Add(typeof(com.zenmerix.async.EngageGameWithFriendsRequest), 71);
        knownTypes.Add(typeof(com.zenmerix.async.PlayerJoinedRequest), 72);
        knownTypes.Add(typeof(com.zenmerix.async.AskServerStatisticsRequest), 73);
        knownTypes.Add(typeof(com.zenmerix.async.ServerStatisticsRequest), 74);
        knownTypes.Add(typeof(com.zenmerix.async.EstimateGameEngagementDurationRequest), 75);
        knownTypes.Add(typeof(com.zenmerix.async.GameEngagementDurationEstimationRequest), 76);
        knownTypes.Add(typeof(com.zenmerix.async.ActionRequiredRequest), 77);
        knownTypes.Add(typeof(com.zenmerix.async.CommitActionRequest), 78);
        knownTypes.Add(typeof(com.zenmerix.async.ActionCommitedRequest), 79);
        knownTypes.Add(typeof(com.zenmerix.async.MulticastDataRequest), 80);
        knownTypes.Add(typeof(com.zenmerix.async.ClientDataRequest), 81);
        knownTypes.Add(typeof(com.zenmerix.async.MulticastChatRequest), 82);
        knownTypes.Add(typeof(com.zenmerix.async.ClientChatRequest), 83);
        knownTypes.Add(typeof(com.zenmerix.async.ClientChatBlockedRequest), 84);
        knownTypes.Add(typeof(com.zenmerix.async.GetChatHistoryRequest), 85);
        knownTypes.Add(typeof(com.zenmerix.async.ChatHistoryEntry), 86);
        knownTypes.Add(typeof(com.zenmerix.async.ClientChatHistoryRequest), 87);
        // PlayerTimeoutRequest at 88 is the outer message of PlayerStatus at 222, the enum
        // ReadPlayerStatus reads.
        knownTypes.Add(typeof(com.zenmerix.async.PlayerTimeoutRequest), 88);
        knownTypes.Add(typeof(com.zenmerix.async.ErrorRequest), 89);
        knownTypes.Add(typeof(com.zenmerix.async.PlayerPresenceUpdateRequest), 90);
        knownTypes.Add(typeof(com.zenmerix.async.GameOverRequest), 91);
        knownTypes.Add(typeof(com.zenmerix.async.GameOutcomeRequest), 92);
        knownTypes.Add(typeof(com.zenmerix.async.GameOutcomeConfirmationRequest), 93);
        knownTypes.Add(typeof(com.zenmerix.async.GameAbortRequest), 94);
        knownTypes.Add(typeof(com.zenmerix.async.GameAbortedRequest), 95);
        knownTypes.Add(typeof(com.zenmerix.async.GameAbortedConfirmationRequest), 96);
        knownTypes.Add(typeof(com.zenmerix.async.GameForfeitRequest), 97);
        knownTypes.Add(typeof(com.zenmerix.async.GameForfeitedRequest), 98);
        knownTypes.Add(typeof(com.zenmerix.async.WaitingMessagesRequest), 99);
        knownTypes.Add(typeof(com.zenmerix.async.WhatsNewPussycatRequest), 100);
        knownTypes.Add(typeof(com.zenmerix.async.GameStatusReportRequest), 101);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncBuddyListRequest), 102);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncBuddyListContentRequest), 103);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncBuddyPresencePartialUpdateRequest), 104);
        // The outer message of the buddy Operation at 224.
        knownTypes.Add(typeof(com.zenmerix.async.AsyncBuddyManagementRequest), 105);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncBuddyAddedRequest), 106);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncBuddyRemovedRequest), 107);
        knownTypes.Add(typeof(com.zenmerix.async.SubscribePresenceServiceRequest), 108);
        knownTypes.Add(typeof(com.zenmerix.async.UnsubscribePresenceServiceRequest), 109);
        knownTypes.Add(typeof(com.zenmerix.async.RegisterPresenceRequest), 110);
        knownTypes.Add(typeof(com.zenmerix.async.UnregisterPresenceRequest), 111);
        knownTypes.Add(typeof(com.zenmerix.async.SwitchedToGameRequest), 112);
        knownTypes.Add(typeof(com.zenmerix.async.EnterLobbyRequest), 113);
        knownTypes.Add(typeof(com.zenmerix.async.LobbyEnteredRequest), 114);
        knownTypes.Add(typeof(com.zenmerix.async.ExitLobbyRequest), 115);
        knownTypes.Add(typeof(com.zenmerix.async.LobbyExitedRequest), 116);
        knownTypes.Add(typeof(com.zenmerix.async.LobbyPlayerListRequest), 117);
        knownTypes.Add(typeof(com.zenmerix.async.AskPlayerInfoRequest), 118);
        knownTypes.Add(typeof(com.zenmerix.async.LobbyPlayerInfoRequest), 119);
        knownTypes.Add(typeof(com.zenmerix.async.LobbyCreateGameRequest), 120);
        knownTypes.Add(typeof(com.zenmerix.async.LobbyGameCreatedRequest), 121);
        knownTypes.Add(typeof(com.zenmerix.async.LobbyGameListRequest), 122);
        knownTypes.Add(typeof(com.zenmerix.async.GameList), 123);
        knownTypes.Add(typeof(com.zenmerix.async.LobbyJoinGameRequest), 124);
        knownTypes.Add(typeof(com.zenmerix.async.LobbyNewPlayerRequest), 125);
        // The outer message of JoinError at 225.
        knownTypes.Add(typeof(com.zenmerix.async.LobbyJoinDeniedRequest), 126);
        knownTypes.Add(typeof(com.zenmerix.async.LobbyLeaveGameRequest), 127);
        knownTypes.Add(typeof(com.zenmerix.async.LobbyPlayerLeftGameRequest), 128);
        knownTypes.Add(typeof(com.zenmerix.async.PlayerReplacedRequest), 129);
        knownTypes.Add(typeof(com.zenmerix.async.LeaveSyncGameRequest), 130);
        knownTypes.Add(typeof(com.zenmerix.async.ResumeSyncGameRequest), 131);
        knownTypes.Add(typeof(com.zenmerix.async.AnswerInvitationRequest), 132);
        knownTypes.Add(typeof(com.zenmerix.async.InvitationAnsweredRequest), 133);
        knownTypes.Add(typeof(com.zenmerix.async.PauseClockRequest), 134);
        knownTypes.Add(typeof(com.zenmerix.async.ClockPausedRequest), 135);
        knownTypes.Add(typeof(com.zenmerix.async.ResumeClockRequest), 136);
        knownTypes.Add(typeof(com.zenmerix.async.ClockResumedRequest), 137);
        knownTypes.Add(typeof(com.zenmerix.async.GetClocksRequest), 138);
        knownTypes.Add(typeof(com.zenmerix.async.ClocksStatusRequest), 139);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncIgnoreListRequest), 140);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncIgnoreListContentRequest), 141);
        // The outer message of the ignore Operation at 226. It has the same short name as the
        // buddy one, but it is a separate key.
        knownTypes.Add(typeof(com.zenmerix.async.AsyncIgnoreManagementRequest), 142);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncIgnoreAddedRequest), 143);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncIgnoreRemovedRequest), 144);
        knownTypes.Add(typeof(com.zenmerix.async.UserDataUpdateRequiredRequest), 145);
        knownTypes.Add(typeof(com.zenmerix.async.UpdateUserDataRequest), 146);
        knownTypes.Add(typeof(com.zenmerix.async.UserDataUpdatedRequest), 147);
        knownTypes.Add(typeof(com.zenmerix.async.SubscribeToObservableGameListRequest), 148);
        knownTypes.Add(typeof(com.zenmerix.async.SubscribedToObservableGameListRequest), 149);
        knownTypes.Add(typeof(com.zenmerix.async.ObservableGameListRequest), 150);
        knownTypes.Add(typeof(com.zenmerix.async.StartObserveGameRequest), 151);
        knownTypes.Add(typeof(com.zenmerix.async.StopObserveGameRequest), 152);
        // The outer message of GameObservedRequest.Status at 227.
        knownTypes.Add(typeof(com.zenmerix.async.GameObservedRequest), 153);
        // The outer message of Event at 228.
        knownTypes.Add(typeof(com.zenmerix.async.GameNotification), 154);
        knownTypes.Add(typeof(com.zenmerix.async.SmallPlayer), 155);
        knownTypes.Add(typeof(com.zenmerix.async.GameDetails), 156);
        // The outer message of GameMode and Observers at 229 and 230.
        knownTypes.Add(typeof(com.zenmerix.async.GameConfiguration), 157);
        knownTypes.Add(typeof(com.zenmerix.async.GameClock), 158);
        knownTypes.Add(typeof(com.zenmerix.async.InvitationDetails), 159);
        knownTypes.Add(typeof(com.zenmerix.async.PlayerPregameData), 160);
        knownTypes.Add(typeof(com.zenmerix.async.Message), 161);
        // The outer message of TableRequest.Type at 232 and GameDetail at 233.
        knownTypes.Add(typeof(com.zenmerix.async.TableRequest), 162);
        knownTypes.Add(typeof(com.zenmerix.async.ChatRequest), 163);
        knownTypes.Add(typeof(com.zenmerix.async.AuthRequest), 164);
        knownTypes.Add(typeof(com.zenmerix.async.DisconnectRequest), 165);
        knownTypes.Add(typeof(com.zenmerix.async.TableListRequest), 166);
        knownTypes.Add(typeof(com.zenmerix.async.LurkRequest), 167);
        knownTypes.Add(typeof(com.zenmerix.async.PlayerInfoRequest), 168);
        knownTypes.Add(typeof(com.zenmerix.async.FindInfoRequest), 169);
        knownTypes.Add(typeof(com.zenmerix.async.StartGameRequest), 170);
        knownTypes.Add(typeof(com.zenmerix.async.CompressedTableList), 171);
        knownTypes.Add(typeof(com.zenmerix.async.CompressedTableListRequest), 172);
        // The outer message of Action and Kind at 234 and 235.
        knownTypes.Add(typeof(com.zenmerix.async.BuddyListRequest), 173);
        knownTypes.Add(typeof(com.zenmerix.async.YourTurnRequest), 174);
        knownTypes.Add(typeof(com.zenmerix.async.OKRequest), 175);
        knownTypes.Add(typeof(com.zenmerix.async.EndMatchRequest), 176);
        knownTypes.Add(typeof(com.zenmerix.async.NewPlayerRequest), 177);
        knownTypes.Add(typeof(com.zenmerix.async.LeaveGameRequest), 178);
        knownTypes.Add(typeof(com.zenmerix.async.ChangeVisibilityRequest), 179);
        knownTypes.Add(typeof(com.zenmerix.async.InitiateInvitationRequest), 180);
        knownTypes.Add(typeof(com.zenmerix.async.InvitationRequest), 181);
        knownTypes.Add(typeof(com.zenmerix.async.InvitationCancelledRequest), 182);
        knownTypes.Add(typeof(com.zenmerix.async.InvitationDeniedRequest), 183);
        knownTypes.Add(typeof(com.zenmerix.async.InvitationAcceptedRequest), 184);
        knownTypes.Add(typeof(com.zenmerix.async.RematchAcceptRequest), 185);
        knownTypes.Add(typeof(com.zenmerix.async.RematchAcceptedRequest), 186);
        knownTypes.Add(typeof(com.zenmerix.async.RematchInvitationRequest), 187);
        knownTypes.Add(typeof(com.zenmerix.async.UserAgentRequest), 188);
        knownTypes.Add(typeof(com.zenmerix.async.LobbyContentRequest), 189);
        knownTypes.Add(typeof(com.zenmerix.async.HotswapTableRequest), 190);
        knownTypes.Add(typeof(com.zenmerix.async.KickRequest), 191);
        knownTypes.Add(typeof(com.zenmerix.async.RefreshRightsRequest), 192);
        knownTypes.Add(typeof(com.zenmerix.async.PlayerInfoChangedRequest), 193);
        knownTypes.Add(typeof(com.zenmerix.async.PingRequest), 194);
        knownTypes.Add(typeof(com.zenmerix.async.GameStatus), 195);
        knownTypes.Add(typeof(com.zenmerix.async.ErrorCode), 196);
        knownTypes.Add(typeof(com.zenmerix.async.PlayerSession), 197);
        knownTypes.Add(typeof(com.zenmerix.async.PartnerToken), 198);
        knownTypes.Add(typeof(com.zenmerix.async.Credentials), 199);
        knownTypes.Add(typeof(com.zenmerix.async.Address), 200);
        knownTypes.Add(typeof(com.zenmerix.async.EmbeddedPayload), 201);
        knownTypes.Add(typeof(com.zenmerix.async.ContactList), 202);
        knownTypes.Add(typeof(com.zenmerix.async.ContactLists), 203);
        knownTypes.Add(typeof(com.zenmerix.async.SteamPlayer), 204);
        // IPlayerSeat completes the group on 205 with the three seat classes registered above.
        knownTypes.Add(typeof(RentaBex.PlayReal.Plugin.Domain.Players.IPlayerSeat), 205);
        // IMessage shares 206 with the concrete Message class.
        knownTypes.Add(typeof(RentaBex.PlayReal.Plugin.Domain.Message.IMessage), 206);
        // GameStateBase is alone on 207; no other type in this table maps to it.
        knownTypes.Add(typeof(RentaBex.PlayReal.Plugin.Domain.GameState.GameStateBase), 207);
        // IEvent shares 208 with the five event classes at the top of the table.
        knownTypes.Add(typeof(RentaBex.PlayReal.Plugin.Domain.GameState.IEvent), 208);
        // MessageType at 209 comes from the Game.Domain namespace, unlike the Plugin.Domain
        // interfaces on the slots just before it.
        knownTypes.Add(typeof(RentaBex.PlayReal.Game.Domain.Message.MessageType), 209);
        // From 210 on, the entries are types nested inside the messages above. Those whose number
        // has a ReadXxx method are the enums read through that method.
        knownTypes.Add(typeof(com.zenmerix.GameRankingInfo.RankingUpdateCondition), 210);
        // Achievement.Type, Devices.Type, TableRequest.Type and Requirement.Type share a short
        // name, but the keys are distinct Type objects, so Add never treats them as duplicates.
        knownTypes.Add(typeof(com.zenmerix.Achievement.Type), 211);
        knownTypes.Add(typeof(com.zenmerix.Achievement.Unicity), 212);
        // Achievement.Status at 213 and GameObservedRequest.Status at 227 are likewise separate
        // keys.
        knownTypes.Add(typeof(com.zenmerix.Achievement.Status), 213);
        knownTypes.Add(typeof(com.zenmerix.AccessRights.Right), 214);
        knownTypes.Add(typeof(com.zenmerix.game.push.Devices.Type), 215);
        knownTypes.Add(typeof(com.zenmerix.async.AutomatchGameData.OnlineFeature), 216);
        // Requirement at 217 is itself a nested type, and its own nested Function and Type come
        // last, at 237 and 238.
        knownTypes.Add(typeof(com.zenmerix.async.AutomatchGameData.Requirement), 217);
        knownTypes.Add(typeof(com.zenmerix.async.AutomatchGameData.Property), 218);
        knownTypes.Add(typeof(com.zenmerix.async.StatusReport.PlayerClock), 219);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncAuthRequest.UserAgent), 220);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncConnectionErrorRequest.ConnectionError), 221);
        knownTypes.Add(typeof(com.zenmerix.async.PlayerTimeoutRequest.PlayerStatus), 222);
        knownTypes.Add(typeof(com.zenmerix.async.WaitingMessagesRequest.GameMessages), 223);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncBuddyManagementRequest.Operation), 224);
        knownTypes.Add(typeof(com.zenmerix.async.LobbyJoinDeniedRequest.JoinError), 225);
        knownTypes.Add(typeof(com.zenmerix.async.AsyncIgnoreManagementRequest.Operation), 226);
        knownTypes.Add(typeof(com.zenmerix.async.GameObservedRequest.Status), 227);
        knownTypes.Add(typeof(com.zenmerix.async.GameNotification.Event), 228);
        knownTypes.Add(typeof(com.zenmerix.async.GameConfiguration.GameMode), 229);
        knownTypes.Add(typeof(com.zenmerix.async.GameConfiguration.Observers), 230);
        knownTypes.Add(typeof(com.zenmerix.async.InvitationDetails.Confirmation), 231);
        knownTypes.Add(typeof(com.zenmerix.async.TableRequest.Type), 232);
        knownTypes.Add(typeof(com.zenmerix.async.TableRequest.GameDetail), 233);
        knownTypes.Add(typeof(com.zenmerix.async.BuddyListRequest.Action), 234);
        knownTypes.Add(typeof(com.zenmerix.async.BuddyListRequest.Kind), 235);
        knownTypes.Add(typeof(com.zenmerix.async.AutomatchGameData.Value), 236);
        knownTypes.Add(typeof(com.zenmerix.async.AutomatchGameData.Requirement.Function), 237);
        // 238 is the highest slot in the table. A new type goes after it, along with a matching
        // increase of the capacity set above.
        knownTypes.Add(typeof(com.zenmerix.async.AutomatchGameData.Requirement.Type), 238);
    }
}
