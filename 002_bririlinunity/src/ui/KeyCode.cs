namespace bririlin.unity.ui
{
	/// <summary>The framework's key bits, as Canvas reports them.</summary>
	public static class KeyCode
	{
		public const int NUM0 = 1;
		public const int LEFT = 65536;
		public const int UP = 131072;
		public const int RIGHT = 262144;
		public const int DOWN = 524288;
		public const int A = 1048576;
		public const int Z = 2097152;
		public const int E = 33554432;
	}
}
