// Stand-in for the app store's in-app billing, which the device reaches through the native
// plug-in. It answers unpaid: it gives no prices, owns no purchases, and every purchase flow ends
// cancelled by the user. Only a test's own call to AddPurchase hands it a purchase (the store's
// JSON and its signature), which it then reports as owned until it is consumed.
using System;
using System.Collections.Generic;

namespace bririlin.unity.native
{
	public static class BillingPlugin
	{
		public const int RESULT_OK = 0;
		public const int RESULT_USER_CANCELED = 1;

		private static readonly List<string[]> owned_ = new List<string[]>();

		public static void AddPurchase(string json, string signature)
		{
			lock (owned_) {
				owned_.Add(new string[] { json, signature });
			}
		}

		/// <summary>The price text of each product, null where the store gives none.</summary>
		public static string[] QueryPrices(string[] productIds)
		{
			return new string[productIds.Length];
		}

		/// <summary>The owned, unconsumed purchases, each {JSON, signature}.</summary>
		public static string[][] QueryPurchases()
		{
			lock (owned_) {
				return owned_.ToArray();
			}
		}

		/// <summary>The store's purchase screen: {result code, JSON, signature}.</summary>
		public static string[] LaunchPurchaseFlow(string productId)
		{
			Console.WriteLine("[store] purchase of " + productId + ": cancelled");
			return new string[] { "" + RESULT_USER_CANCELED, null, null };
		}

		public static bool Consume(string purchaseToken)
		{
			lock (owned_) {
				return owned_.RemoveAll(p => p[0].Contains("\"purchaseToken\":\"" + purchaseToken + "\"")) > 0;
			}
		}
	}
}
