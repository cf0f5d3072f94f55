namespace data
{
	public class SponsorData : TableData
	{
		public int officeLevel_;

		/// <summary>Whether the sponsor has appeared in the game (state 0: not yet met).</summary>
		public bool CheckEnable()
		{
			return state_ > 0;
		}
	}
}
