namespace data
{
	/// <summary>A rival team.</summary>
	public class TeamData : TableData
	{
		public int color_;
	}
}
