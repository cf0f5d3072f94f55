/*
 * A table row holding only TableData's id, name, flags and saved state.
 */
namespace data
{
	public class LicenseData : TableData
	{
	}
}
