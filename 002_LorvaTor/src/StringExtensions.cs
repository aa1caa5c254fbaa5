public static class StringExtensions
{
	/// <summary>
	/// The string cut to aMaxLength characters with aSuffix appended, or unchanged when it is not
	/// longer than that.
	/// </summary>
	public static string GetOverflowSafeSubstring(this string aString, int aMaxLength, string aSuffix = "")
	{
		if (aString == null || aString.Length <= aMaxLength)
		{
			return aString;
		}
		return aString.Substring(0, aMaxLength) + aSuffix;
	}
}
