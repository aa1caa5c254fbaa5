// Stands in for the Adjust attribution SDK: events are ignored, nothing is sent.
namespace com.adjust.sdk
{
	public class AdjustEvent
	{
		public AdjustEvent(string eventToken)
		{
		}
	}

	public static class Adjust
	{
		public static void trackEvent(AdjustEvent adjustEvent)
		{
		}
	}
}
