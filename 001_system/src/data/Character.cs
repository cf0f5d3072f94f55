namespace data
{
	/// <summary>A person of the game: a driver, mechanic or staff member, with status, level and energy.</summary>
	public class Character : TableData
	{
		public string omit_;
		public string alsoKnownAs_;
		public string organization_;
		public int gender_;
		public int head_;
		public int[] body_ = new int[0];
		public int color_;
		public int group_ = -1;
		public int level_ = 1;
		public int levelMax_ = 10;
		public int[] status_ = new int[6];
		public int energy_;
		public int energyMax_ = 100;
		public int tension_;
		public int auraLevel_ = -1;
		public int useAuraLevel_;
		public int useAuraType_;
		public int GetColor()
		{
			return color_;
		}

		public int GetGroup()
		{
			return group_;
		}

		public int GetLevelMax()
		{
			return levelMax_;
		}

		public int GetStatus(int index)
		{
			return status_[index];
		}

		public void LevelUp()
		{
			level_ = main.AppData.ClampMax(level_ + 1, levelMax_);
		}

		public int GetEnergyMax()
		{
			return energyMax_;
		}
	}
}
