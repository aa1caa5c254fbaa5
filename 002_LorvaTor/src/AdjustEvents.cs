using System.Collections.Generic;

/// <summary>
/// Attribution event tokens for match-count milestones.
/// </summary>
public static class AdjustEvents
{
	private static readonly HashSet<int> MILESTONES = new HashSet<int> { 1, 5, 10, 25, 50, 100 };

	/// <summary>
	/// Token for e.g. "MATCHCOUNT_GLOBAL_" and 10; string.Empty when the count is no milestone.
	/// </summary>
	public static string GetEventToken(string aPrefix, int aCount)
	{
		return MILESTONES.Contains(aCount) ? "ADJUST_TOKEN_" + aPrefix + aCount : string.Empty;
	}
}
