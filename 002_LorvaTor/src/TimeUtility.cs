using System;

/// <summary>
/// Time helpers for chat time stamps (unix seconds).
/// </summary>
public static class TimeUtility
{
	private static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Local time of a unix time stamp in seconds.
	/// </summary>
	public static DateTime UnixTimeStampToDateTime(long aTimeStamp)
	{
		return EPOCH.AddSeconds(aTimeStamp).ToLocalTime();
	}

	/// <summary>
	/// "14:05" for today, "03/11 14:05" (day/month) for another day.
	/// </summary>
	public static string FormatDateTime(DateTime aDateTime)
	{
		return aDateTime.ToString(aDateTime.Date == DateTime.Now.Date ? "HH:mm" : "dd/MM HH:mm");
	}
}
