// Stands in for the OneSignal push SDK: keeps the sent tags, receives no notification.
// The SDK's model classes (OSNotification, OSNotificationOpenedResult...) come from OSNotification.cs.
using System;
using System.Collections.Generic;

public class OneSignal
{
	public enum OSInFocusDisplayOption
	{
		Notification
	}

	public delegate void NotificationReceived(OSNotification notification);
	public delegate void NotificationOpened(OSNotificationOpenedResult result);

	/// <summary>No notification ever arrives, so the handlers are not kept.</summary>
	public class Builder
	{
		public Builder HandleNotificationReceived(NotificationReceived aHandler)
		{
			return this;
		}

		public Builder HandleNotificationOpened(NotificationOpened aHandler)
		{
			return this;
		}

		public void EndInit()
		{
		}
	}

	public static OSInFocusDisplayOption inFocusDisplayType { get; set; }

	/// <summary>Tags sent so far (key to value), for tests.</summary>
	public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();

	public static Builder StartInit(string appId, string googleProjectNumber)
	{
		return new Builder();
	}

	/// <summary>No push service runs here, so no ids ever become available.</summary>
	public static void IdsAvailable(Action<string, string> aCallback)
	{
	}

	public static void SendTag(string key, string value)
	{
		Tags[key] = value;
	}

	public static void SetSubscription(bool enable)
	{
	}
}

public class OSNotificationPayload
{
}

public enum OSNotificationPermission
{
}
