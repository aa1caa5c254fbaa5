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
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + "_" + aDeviceId + "_" + aUniqueId;
	}
}
