/*
 * Sets bits with OR and clears them with AND-NOT, on int or long values.
 */
namespace bririlin.unity.util
{
	public static class BitUtil
	{
		public static int Off(int value, int bits)
		{
			return value & ~bits;
		}

		public static long On(long value, long bits)
		{
			return value | bits;
		}

		public static long Off(long value, long bits)
		{
			return value & ~bits;
		}
	}
}
