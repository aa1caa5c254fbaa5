// Stands in for the Adjust attribution SDK: events are recorded in memory, nothing is sent.
using System.Collections.Generic;

namespace com.adjust.sdk
{
	public class AdjustEvent
	{
		public string EventToken { get; private set; }

		public AdjustEvent(string eventToken)
		{
			EventToken = eventToken;
		}
	}

	public static class Adjust
	{
		/// <summary>Every tracked event in order, for tests.</summary>
		public static readonly List<AdjustEvent> TrackedEvents = new List<AdjustEvent>();

		public static void trackEvent(AdjustEvent adjustEvent)
		{
			TrackedEvents.Add(adjustEvent);
		}
	}
}
