namespace bririlin.common.cfg
{
	/// <summary>Build settings of the framework and the game.</summary>
	public static class Config
	{
		public static bool DEBUG = false;
		public static bool DEBUG_CMD = false;
		public static bool PRINT = false;
		public static bool SHOW_DEBUG = false;
		public static bool SHOW_FPS = false;
		public static bool SHOW_MEM = false;
		public static bool UNITY_EDITOR = false;
		public static bool PTW = false;
		public static int APPLI_TYPE = 0;
		public static string PID = "0";
		public static string URL_SITE = "https://example.com/";
	}
}
