namespace data
{
	public class SponsorData : TableData
	{
		public int officeLevel_;
	}
}
