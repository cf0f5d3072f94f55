using bririlin.unity.util;

namespace system.coin.ui
{
	/// <summary>One change of the medal count: its kind (the medal source or spending reason), the counts before and after, and its time in ms.</summary>
	public class CoinLogRecord
	{
		public int Type { get; set; }
		public SecureInt Before { get; set; }
		public SecureInt After { get; set; }
		public SecureLong Time { get; set; }
	}
}
