using bririlin.unity.util;

namespace system.coin.ui
{
	/// <summary>One bought set of medals: the billing item, the medals left of it and when it was bought (ms).</summary>
	public class CoinSet
	{
		public int ItemId { get; set; }
		public SecureInt Num { get; set; }
		public SecureLong PurchaseTime { get; set; }
	}
}
