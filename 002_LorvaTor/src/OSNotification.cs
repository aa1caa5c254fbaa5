/// <summary>
/// Plain data types describing push notifications, user actions on them, and permission and
/// subscription states, with before-and-after pairs for changes. They hold fields only and contain
/// no logic.
/// </summary>
public class OSNotification
{
    public bool isAppInFocus;
    public bool shown;
    public bool silentNotification;
    public int androidNotificationId;
    public DisplayType displayType;
    public OSNotificationPayload payload;

    public enum DisplayType
    {
        Notification,
        InAppAlert,
        None
    }
}

public class OSNotificationAction
{
    public string actionID;
    public ActionType type;

    public enum ActionType
    {
        Opened,
        ActionTaken
    }
}

public class OSNotificationOpenedResult
{
    public OSNotificationAction action;
    public OSNotification notification;
}

public class OSPermissionState
{
    public bool hasPrompted;

    public OSNotificationPermission status;
};

public class OSPermissionStateChanges
{
    /// <summary>
    /// Each change pairs the new state in "to" with the previous one in "from".
    /// </summary>
    public OSPermissionState to;
    public OSPermissionState from;
}

public class OSSubscriptionState
{
    public bool userSubscriptionSetting;
    public string userId;
    public string pushToken;
    public bool subscribed;
}

public class OSSubscriptionStateChanges
{
    public OSSubscriptionState to;
    public OSSubscriptionState from;
}

public class OSPermissionSubscriptionState
{
    /// <summary>
    /// Combines the current permission and subscription states in one object.
    /// </summary>
    public OSPermissionState permissionStatus;
    public OSSubscriptionState subscriptionStatus;
}
