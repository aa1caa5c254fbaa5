using System;

namespace LorvaTor.VersionModule
{
	/// <summary>
	/// Compares the running version with the latest published one. No source of the latest
	/// version is configured, so the running one is taken as the latest.
	/// </summary>
	public class OnlineVersionChecker
	{
		public void HasLatestVersion(Action<EOnlineVersionStatus> aCallback)
		{
			if (aCallback != null)
			{
				aCallback(EOnlineVersionStatus.AppIsUpToDate);
			}
		}
	}
}
