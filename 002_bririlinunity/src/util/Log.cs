/*
 * Writes messages to standard error; Info appends a non-null extra value after one space.
 */
namespace bririlin.unity.util
{
	public static class Log
	{
		public static void Info(object msg, object extra = null)
		{
			System.Console.Error.WriteLine(extra == null ? "" + msg : msg + " " + extra);
		}

		public static void Println(string msg)
		{
			System.Console.Error.WriteLine(msg);
		}
	}
}
