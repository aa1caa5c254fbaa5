namespace LorvaTor.VersionModule
{
	/// <summary>
	/// Major and minor numbers of Application.version ("1.3" or "1.3.2"); a missing or
	/// non-numeric part counts as 0.
	/// </summary>
	public class ApplicationVersion
	{
		public readonly int Major;
		public readonly int Minor;

		public ApplicationVersion(string aVersion)
		{
			string[] lParts = (aVersion ?? string.Empty).Split('.');
			int.TryParse(lParts[0], out Major);
			if (lParts.Length > 1)
			{
				int.TryParse(lParts[1], out Minor);
			}
		}

		public string GetVersionStr()
		{
			return Major + "." + Minor;
		}

		/// <summary>
		/// A save is valid only when it was written by the same major and minor version.
		/// </summary>
		public bool IsValidVersion(int aMajor, int aMinor)
		{
			return aMajor == Major && aMinor == Minor;
		}
	}
}
