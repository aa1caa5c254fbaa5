using System.Collections.Generic;

namespace LorvaTor.StoreModule
{
	public static class CurrencyHelper
	{
		private static readonly Dictionary<string, string> s_Symbols = new Dictionary<string, string>
		{
			{ "USD", "$" }, { "CAD", "$" }, { "AUD", "$" }, { "EUR", "\u20AC" }, { "GBP", "\u00A3" },
			{ "JPY", "\u00A5" }, { "CNY", "\u00A5" }, { "KRW", "\u20A9" }, { "INR", "\u20B9" }, { "RUB", "\u20BD" },
			{ "BRL", "R$" }, { "CHF", "CHF" }
		};

		/// <summary>
		/// The symbol of an ISO 4217 code, or the code itself when it is unknown.
		/// </summary>
		public static string GetCurrencySymbol(string aCurrencyCode)
		{
			string lSymbol;
			if (aCurrencyCode != null && s_Symbols.TryGetValue(aCurrencyCode.ToUpperInvariant(), out lSymbol))
			{
				return lSymbol;
			}
			return aCurrencyCode;
		}
	}
}
