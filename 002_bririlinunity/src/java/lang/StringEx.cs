namespace java.lang
{
	/// <summary>Java's String methods for C# strings.</summary>
	public static class StringEx
	{
		public static int Length(string s)
		{
			return s.Length;
		}

		public static char CharAt(string s, int i)
		{
			return s[i];
		}

		public static byte[] GetBytes(string s)
		{
			return System.Text.Encoding.UTF8.GetBytes(s);
		}

		/// <summary>The text in the named character set.</summary>
		public static byte[] GetBytes(string s, string charset)
		{
			System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
			return System.Text.Encoding.GetEncoding(charset).GetBytes(s);
		}
	}
}
