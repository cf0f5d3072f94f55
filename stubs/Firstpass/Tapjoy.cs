// Stand-in for the Tapjoy Unity SDK (TapjoyUnity): it prints and keeps the push token it is given,
// prints that the offer wall opens, and answers the currency balance earned there with 0.
using System;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		/// <summary>The push token last registered with Tapjoy.</summary>
		public static string DeviceToken;

		public static void SetDeviceToken(string token)
		{
			DeviceToken = token;
			Console.WriteLine("[tapjoy] device token " + token);
		}

		public static void ShowOfferwall()
		{
			Console.WriteLine("[tapjoy] offerwall");
		}

		/// <summary>Asks for the currency earned on the wall; onBalance gets it.</summary>
		public static void GetCurrencyBalance(Action<int> onBalance)
		{
			onBalance(0);
		}
	}
}
