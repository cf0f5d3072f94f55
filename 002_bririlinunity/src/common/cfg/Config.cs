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
		/// <summary>Base URL of the game server's CGIs; empty: no server.</summary>
		public static string URL_SERVER = "";
		/// <summary>This build's version number, compared with the server's latest.</summary>
		public static int APPLI_VERSION = 1;
	}
}
