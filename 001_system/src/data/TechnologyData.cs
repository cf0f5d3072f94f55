namespace data
{
	public class TechnologyData : TableData
	{
		public int level_;
		public int levelLimit_;

		public int GetLevelLimit(object arg)
		{
			return levelLimit_;
		}
	}
}
