namespace java.lang
{
	/// <summary>Java's Integer: a boxed int and its parser.</summary>
	public class JInteger
	{
		private readonly int value_;

		public JInteger(int value)
		{
			value_ = value;
		}

		public int IntValue()
		{
			return value_;
		}

		/// <summary>Throws FormatException on text that is not a whole number, as Integer.parseInt does.</summary>
		public static int ParseInt(string s)
		{
			return int.Parse(s, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture);
		}

		public override string ToString()
		{
			return value_.ToString();
		}
	}
}
