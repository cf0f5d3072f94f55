namespace bririlin.unity.util
{
	/// <summary>An int that the game keeps behind this holder (see SecureString); here it is held as it is.</summary>
	public class SecureInt
	{
		private readonly int value_;

		public SecureInt()
		{
		}

		public SecureInt(int v)
		{
			value_ = v;
		}

		public int Get()
		{
			return value_;
		}

		public static explicit operator int(SecureInt v)
		{
			return v.value_;
		}

		public static explicit operator SecureInt(int v)
		{
			return new SecureInt(v);
		}

		public override string ToString()
		{
			return value_.ToString();
		}
	}
}
