namespace data
{
	/// <summary>A training a character takes: its cost (negative: a special training) and the stamina it uses.</summary>
	public class TrainingData : TableData
	{
		public int cost_;
		public int stamina_;
		public bool new_;

		public int GetCost(Character c)
		{
			return System.Math.Abs(cost_);
		}
	}
}
