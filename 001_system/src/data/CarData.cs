namespace data
{
	/// <summary>A car model: its base specs (speck_, 28 slots), body style, grades and shop state.</summary>
	public class CarData : TableData
	{
		/// <summary>The names of the specs (0 weight, 1 top speed, 2 acceleration, 3 cornering, 4 braking, 5 durability, 22-25 grip on each road surface); the others have none.</summary>
		public static readonly string[] SPECKNAMES = { "重量", "最高速", "加速", "旋回", "制動", "耐久", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
			"舗装グリップ", "ダートグリップ", "草地グリップ", "砂地グリップ" };

		/// <summary>The price of its kit in the car shop.</summary>
		public int price_;
		public string omitName_;
		public string explain_;
		public int bodyStyle_;
		public int rank_;
		public int gradeMax_;
		public int feature_;
		public int lamp_ = -1;
		public int nose_;
		public int sort_;
		public int devcnt_;
		public bool isLottery_;
		public bool acquired_;
		public bool read_;
		public bool shopNew_;
		public int[] speck_ = new int[28];
		public int[] highRecord_ = new int[28];
		public int[][] slipstreamOffset_ = new int[0][];

		public BodyStyleData GetBodyStyle()
		{
			return main.AppData.GetInstance().bodyStyleData_[bodyStyle_];
		}

		public string GetExplain()
		{
			return explain_;
		}

		public int GetGradeNum()
		{
			return gradeMax_ + 1;
		}

		public string GetName(int a)
		{
			return name_;
		}

		public int GetRank()
		{
			return rank_;
		}

		public int GetSpeck(int index, object arg, bool a, bool b)
		{
			return speck_[index];
		}
	}
}
