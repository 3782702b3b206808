// Stands in for the store's in-app billing: nothing is paid unless a test has granted the product.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Billing
{
	public static class BillingService
	{
		private static HashSet<string> s_granted = new HashSet<string>();

		public static void Purchase(string productId, Action<bool> paid)
		{
			paid(s_granted.Contains(productId));
		}

		public static void Restore(Action<string[]> owned)
		{
			owned(s_granted.ToArray());
		}

		public static void GrantForTest(string productId)
		{
			s_granted.Add(productId);
		}

		public static void Reset()
		{
			s_granted.Clear();
		}
	}
}
