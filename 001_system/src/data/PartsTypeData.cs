/*
 * A part-type table row that adds one grade limit to TableData's fields.
 */
namespace data
{
	public class PartsTypeData : TableData
	{
		public int gradeLimit_;
	}
}
