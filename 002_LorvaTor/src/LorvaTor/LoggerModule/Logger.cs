using System.Collections.Generic;
using UnityEngine;

namespace LorvaTor.LoggerModule
{
	/// <summary>
	/// Framework logger: prints through Debug.Log the messages whose type is in LogMask, in the
	/// colour set for that type. Everything is printed until LoggerModule sets the mask.
	/// </summary>
	public static class Logger
	{
		public class Mask
		{
			public int AttributeValue = -1;
		}

		public static readonly Mask LogMask = new Mask();
		private static IDictionary<ELogType, Color> s_LogTypeColors = new Dictionary<ELogType, Color>();

		public static void SetLogTypeColors(LoggerModule.ElogTypeColorDictionary aColors)
		{
			s_LogTypeColors = aColors;
		}

		public static void Log(string aMessage, ELogType aType = ELogType.Default)
		{
			if ((LogMask.AttributeValue & (int)aType) == 0)
			{
				return;
			}

			Color lColor;
			if (s_LogTypeColors != null && s_LogTypeColors.TryGetValue(aType, out lColor))
			{
				Log("[" + aType + "] " + aMessage, lColor);
			}
			else
			{
				Debug.Log("[" + aType + "] " + aMessage);
			}
		}

		/// <summary>
		/// Always printed, whatever the mask.
		/// </summary>
		public static void Log(string aMessage, Color aColor)
		{
			Debug.Log("<color=" + aColor.ToRGBHex() + ">" + aMessage + "</color>");
		}
	}
}
