// Stands in for the Helpshift support SDK: installs nothing, shows nothing.
using UnityEngine;

namespace Helpshift
{
	public class HelpshiftSdk
	{
		private static HelpshiftSdk s_Instance;

		public static HelpshiftSdk getInstance()
		{
			if (s_Instance == null)
			{
				s_Instance = new HelpshiftSdk();
			}
			return s_Instance;
		}

		public void install()
		{
		}

		public void showFAQs()
		{
			Debug.Log("Helpshift: FAQs requested");
		}
	}
}
