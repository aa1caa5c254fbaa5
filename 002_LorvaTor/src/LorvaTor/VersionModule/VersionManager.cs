using UnityEngine;

namespace LorvaTor.VersionModule
{
	/// <summary>
	/// The running version (Application.version), which saves are checked against, and the check
	/// of the latest published one.
	/// </summary>
	public class VersionManager : MonoSingleton<VersionManager>
	{
		/// <summary>
		/// Answers the latest published version as text, "major.minor".
		/// </summary>
		public string LatestVersionUrl;
		public float LatestVersionTimeout = 5.0f;

		private static ApplicationVersion s_ApplicationVersionNumber;
		private OnlineVersionChecker m_OnlineVersion;

		public static ApplicationVersion ApplicationVersionNumber
		{
			get
			{
				if (s_ApplicationVersionNumber == null)
				{
					s_ApplicationVersionNumber = new ApplicationVersion(Application.version);
				}
				return s_ApplicationVersionNumber;
			}
		}

		public OnlineVersionChecker OnlineVersion
		{
			get
			{
				if (m_OnlineVersion == null)
				{
					m_OnlineVersion = new OnlineVersionChecker(this);
				}
				return m_OnlineVersion;
			}
		}
	}
}
