/*
 * Keeps a constructor-given long unchanged, read by Get or explicit cast; casting null throws.
 */
namespace bririlin.unity.util
{
	/// <summary>A long kept like SecureInt.</summary>
	public class SecureLong
	{
		private readonly long value_;

		public SecureLong(long v)
		{
			value_ = v;
		}

		public long Get()
		{
			return value_;
		}

		public static explicit operator long(SecureLong v)
		{
			return v.value_;
		}
	}
}
