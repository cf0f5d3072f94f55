namespace bririlin.unity.util
{
	/// <summary>
	/// A string that the game keeps behind this holder (on the device it is guarded against memory
	/// tampering); here it is held as it is. A null given to it reads back as "".
	/// </summary>
	public class SecureString
	{
		private readonly string value_;

		public SecureString(string s)
		{
			value_ = s ?? string.Empty;
		}

		public static SecureString ValueOf(string s)
		{
			return new SecureString(s);
		}

		public static string ToString(SecureString s)
		{
			return s == null ? string.Empty : s.value_;
		}

		public static implicit operator string(SecureString s)
		{
			return ToString(s);
		}

		public static explicit operator SecureString(string s)
		{
			return new SecureString(s);
		}

		public string Get()
		{
			return value_;
		}

		public int Length()
		{
			return value_.Length;
		}

		public int IndexOf(int ch)
		{
			return value_.IndexOf((char)ch);
		}

		public bool StartsWith(string prefix)
		{
			return value_.StartsWith(prefix, System.StringComparison.Ordinal);
		}

		public bool Equals(string s)
		{
			return value_ == s;
		}

		public bool Equals(SecureString other)
		{
			return other != null && value_ == other.value_;
		}

		public override string ToString()
		{
			return value_;
		}
	}
}
