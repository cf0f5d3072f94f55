/*
 * Java String helpers: ValueOf formats an int, New decodes UTF-8 bytes.
 */
namespace java.lang
{
	public static class JString
	{
		public static string ValueOf(int v)
		{
			return v.ToString();
		}

		public static string New(byte[] bytes)
		{
			return System.Text.Encoding.UTF8.GetString(bytes);
		}
	}
}
