using System;

/// <summary>
/// Time helpers for chat time stamps (unix seconds).
/// </summary>
public static class TimeUtility
{
	/// <summary>
	/// Local time of a unix time stamp in seconds.
	/// </summary>
	public static DateTime UnixTimeStampToDateTime(long aTimeStamp)
	{
		return DateTimeOffset.FromUnixTimeSeconds(aTimeStamp).LocalDateTime;
	}

	/// <summary>
	/// "14:05" for today, "03/11 14:05" (day/month) for another day.
	/// </summary>
	public static string FormatDateTime(DateTime aDateTime)
	{
		return aDateTime.ToString(aDateTime.Date == DateTime.Now.Date ? "HH:mm" : "dd/MM HH:mm");
	}
}
