// Stand-in for the Tapjoy offer-wall SDK: showing the wall is printed, and the balance asked for
// answers at once with nothing earned.
using System;

namespace bririlin.unity.native
{
	public static class TapjoyPlugin
	{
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
