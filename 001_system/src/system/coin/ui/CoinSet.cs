using bririlin.unity.util;

namespace system.coin.ui
{
	/// <summary>One bought set of medals: the billing item, the medals left of it and when it was bought (ms).</summary>
	public class CoinSet
	{
		public int ItemId { get; set; }
		public SecureInt Num { get; set; }
		public SecureLong PurchaseTime { get; set; }

		/// <summary>Bought medals keep for this many days.</summary>
		public const long VALID_DAYS = 180;

		/// <summary>Whole days left of the period, counted from the game clock.</summary>
		public long RemainDays
		{
			get { return VALID_DAYS - (main.AppData.GetTimeMillis() - (long)PurchaseTime) / (24L * 3600 * 1000); }
		}

		public bool Expiration
		{
			get { return RemainDays <= 0; }
		}
	}
}
