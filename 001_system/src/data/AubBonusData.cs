namespace data
{
	/// <summary>A bonus a friend's help gives (a rate), picked on the friend bonus screen.</summary>
	public class AubBonusData : TableData
	{
		public float value_;

		public float GetValue()
		{
			return value_;
		}
	}
}
