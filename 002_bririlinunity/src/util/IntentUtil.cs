namespace bririlin.unity.util
{
	public static class IntentUtil
	{
		/// <summary>The bytes of a record that the native side hands over as Base64 text.</summary>
		public static byte[] UnpackReceivedData(string packed)
		{
			return System.Convert.FromBase64String(packed);
		}
	}
}
