namespace data
{
	/// <summary>A training a character takes: its cost (negative: a special training) and the stamina it uses.</summary>
	public class TrainingData : TableData
	{
		public int cost_;
		public int stamina_;
		public bool new_;
		/// <summary>What the training raises, by status.</summary>
		public int[] status_ = new int[6];

		public int GetCost(Character c)
		{
			return cost_;
		}
	}
}
