namespace bririlin.unity.util
{
	public static class BitUtil
	{
		public static int Off(int value, int bits)
		{
			return value & ~bits;
		}
	}
}
