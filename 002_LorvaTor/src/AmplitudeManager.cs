using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Analytics wrapper of the game: events are only printed for now.
/// </summary>
public class AmplitudeManager : LorvaTor.MonoSingleton<AmplitudeManager>
{
	public void LogEvent(EAmplitudeEvent aEvent, Dictionary<string, object> aParams)
	{
		string lParams = aParams == null ? string.Empty : string.Join(", ", aParams.Select(p => p.Key + "=" + p.Value).ToArray());
		Debug.Log("[Analytics] " + aEvent + " {" + lParams + "}");
	}

	/// <summary>
	/// Unique id made of the current unix time in milliseconds and both parts, e.g.
	/// "1700000000000_device_guid".
	/// </summary>
	public static string GetTimestampID(string aDeviceId, string aUniqueId)
	{
		long lMilliseconds = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		return lMilliseconds + "_" + aDeviceId + "_" + aUniqueId;
	}
}
