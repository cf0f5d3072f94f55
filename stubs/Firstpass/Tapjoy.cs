// Stand-in for the Tapjoy Unity SDK (TapjoyUnity): it prints and keeps the push token it is given.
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
	}
}
