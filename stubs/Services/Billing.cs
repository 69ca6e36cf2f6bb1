// Stand-in for the app store's billing service: it answers unpaid; only a test's own call sets it to paid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public static class Billing
	{
		static bool paid;
		static readonly List<string> owned = new List<string>();

		/// <summary>For tests only: makes the store answer paid (true) or unpaid (false), and forgets what was bought.</summary>
		public static void SetPaidForTest(bool value) { paid = value; owned.Clear(); }

		/// <summary>Calls done with true, or false and the store's message.</summary>
		public static void Purchase(string productId, Action<bool, string> done)
		{
			Engine.Print("[billing] purchase " + productId);
			if (!paid) { done(false, "Purchase failed: payment declined"); return; }
			if (!owned.Contains(productId)) owned.Add(productId);
			done(true, null);
		}

		/// <summary>The products this player owns, or the store's message when there are none.</summary>
		public static void Restore(Action<string[], string> done)
		{
			Engine.Print("[billing] restore");
			if (owned.Count == 0) done(new string[0], "No purchases to restore");
			else done(owned.ToArray(), null);
		}
	}
}
