/*
 * A body-style table row, fetched by CarData.GetBodyStyle through a car's bodyStyle_ index.
 */
namespace data
{
	public class BodyStyleData : TableData
	{
		public int gradeLimit_;
	}
}
