// Stands in for the platform's in-app billing store: every purchase is answered unpaid unless a test marked it paid.
using System;
using System.Collections.Generic;

namespace Billing
{
	public static class PlatformStore
	{
		private static readonly HashSet<string> s_Paid = new HashSet<string>();
		private static readonly List<string> s_Bought = new List<string>();

		/// <summary>
		/// Asks the user to pay for a product: aOnDone(true) once paid, aOnDone(false) when unpaid.
		/// </summary>
		public static void Purchase(string aProductId, Action<bool> aOnDone)
		{
			bool lPaid = s_Paid.Contains(aProductId);
			if (lPaid && !s_Bought.Contains(aProductId))
			{
				s_Bought.Add(aProductId);
			}
			aOnDone(lPaid);
		}

		/// <summary>
		/// The products this account has bought, for a restore.
		/// </summary>
		public static List<string> GetPurchasedProducts()
		{
			return new List<string>(s_Bought);
		}

		/// <summary>
		/// Tests only: the user pays for this product from now on.
		/// </summary>
		internal static void MarkPaid(string aProductId)
		{
			s_Paid.Add(aProductId);
		}

		/// <summary>
		/// Tests only: an account that has paid for nothing and bought nothing.
		/// </summary>
		internal static void Reset()
		{
			s_Paid.Clear();
			s_Bought.Clear();
		}
	}
}
