namespace data
{
	/// <summary>A lottery on sale for a limited time, with its banner and prizes.</summary>
	public class LimitedLotteryData : TableData
	{
		public class Banner
		{
			public int type_;
			public int contents_;
			public int chara_ = -1;
			public int x_;
			public int y_;
			public int scale_ = 100;
		}

		public string text_;
		public string fukidashi_;
		public int sort_;
		/// <summary>How many may be drawn, -1 unlimited.</summary>
		public int max_ = -1;
		public int startDay_ = -1;
		public long startDate_;
		public long lastDate_;
		public bool read_;
		public bool shown_;
		public int[][] contents_ = new int[0][];
		public Banner[] banner_ = { new Banner() };

		/// <summary>Whether it is open and the game clock is in its period (a last date of 0 never ends).</summary>
		public bool IsEnable()
		{
			return state_ >= 1 && InPeriod(startDate_, lastDate_);
		}
	}
}
