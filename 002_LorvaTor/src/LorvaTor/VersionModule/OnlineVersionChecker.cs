using System;
using System.Collections;
using UnityEngine;

namespace LorvaTor.VersionModule
{
	/// <summary>
	/// Compares the running version with the latest published one, read from
	/// VersionManager.LatestVersionUrl.
	/// </summary>
	public class OnlineVersionChecker
	{
		private readonly VersionManager m_Manager;

		public OnlineVersionChecker(VersionManager aManager)
		{
			m_Manager = aManager;
		}

		/// <summary>
		/// Answers once: AppRequiresUpdate when the latest version is newer than the running one,
		/// UnableToFetchVersion when it cannot be read in time or is not a version.
		/// </summary>
		public void HasLatestVersion(Action<EOnlineVersionStatus> aCallback)
		{
			m_Manager.StartCoroutine(CheckLatestVersion(aCallback));
		}

		private IEnumerator CheckLatestVersion(Action<EOnlineVersionStatus> aCallback)
		{
			WWW lRequest = new WWW(m_Manager.LatestVersionUrl);
			float lTimeout = Time.realtimeSinceStartup + m_Manager.LatestVersionTimeout;
			while (!lRequest.isDone && Time.realtimeSinceStartup < lTimeout)
			{
				yield return null;
			}

			EOnlineVersionStatus lStatus = EOnlineVersionStatus.UnableToFetchVersion;
			Version lLatest;
			if (lRequest.isDone && string.IsNullOrEmpty(lRequest.error) && Version.TryParse(lRequest.text.Trim(), out lLatest))
			{
				ApplicationVersion lRunning = VersionManager.ApplicationVersionNumber;
				bool lIsNewer = lLatest.Major > lRunning.Major || lLatest.Major == lRunning.Major && lLatest.Minor > lRunning.Minor;
				lStatus = lIsNewer ? EOnlineVersionStatus.AppRequiresUpdate : EOnlineVersionStatus.AppIsUpToDate;
			}
			lRequest.Dispose();

			if (aCallback != null)
			{
				aCallback(lStatus);
			}
		}
	}
}
