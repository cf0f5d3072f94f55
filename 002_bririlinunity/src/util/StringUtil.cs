namespace bririlin.unity.util
{
	public static class StringUtil
	{
		/// <summary>Splits at each literal separator: "A,B,C" gives three items.</summary>
		public static string[] Split(string s, string separator)
		{
			return s.Split(new string[] { separator }, System.StringSplitOptions.None);
		}

		public static string Replace(string s, string from, string to)
		{
			return s.Replace(from, to);
		}

		/// <summary>Fills the placeholders &lt;0&gt;, &lt;1&gt;... with the tab-separated arguments.</summary>
		public static string Replace(string s, string args)
		{
			if (string.IsNullOrEmpty(args)) {
				return s;
			}
			string[] values = Split(args, "\t");
			for (int i = 0; i < values.Length; i++) {
				s = s.Replace("<" + i + ">", values[i]);
			}
			return s;
		}

		/// <summary>Pads s on the left with pad to width characters.</summary>
		public static string FormatString(string s, int width, char pad = ' ')
		{
			return s.PadLeft(width, pad);
		}
	}
}
