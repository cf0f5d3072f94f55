/*
 * A table row with nothing beyond TableData's id, name, flags and saved state.
 */
namespace data
{
	public class DriveData : TableData
	{
	}
}
