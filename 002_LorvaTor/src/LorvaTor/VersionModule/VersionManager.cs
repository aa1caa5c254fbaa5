using UnityEngine;

namespace LorvaTor.VersionModule
{
	public class VersionManager : MonoSingleton<VersionManager>
	{
		private static ApplicationVersion s_ApplicationVersionNumber;
		private readonly OnlineVersionChecker m_OnlineVersion = new OnlineVersionChecker();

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
			get { return m_OnlineVersion; }
		}
	}
}
