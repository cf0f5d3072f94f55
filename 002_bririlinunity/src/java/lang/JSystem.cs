/*
 * Current time as milliseconds since the Unix epoch, in UTC.
 */
namespace java.lang
{
	public static class JSystem
	{
		public static long CurrentTimeMillis()
		{
			return System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}
	}
}
