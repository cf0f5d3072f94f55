// Stand-in for the editor's dialog helper (bririlin.unity.native.util.Dialog), which would start a
// helper process showing a web page: here no process starts, so LastProcess stays null, no page
// events come and the window is only printed.
using System;

namespace bririlin.unity.native.util
{
	public static class Dialog
	{
		public static System.Diagnostics.Process LastProcess;

		public static void ShowUnityDialog(Action<string> onResult, string kind, int mode, string colorKey, string url)
		{
			ShowUnityDialog(kind, mode, colorKey, url);
		}

		public static void ShowUnityDialog(string kind, int mode, string colorKey, string url)
		{
			Console.WriteLine("[dialog " + kind + "] " + url);
		}
	}
}
