// Stand-in for the native web-view plug-ins (global namespace `native`): the device's web view is
// one view that prints what it is asked; Close plays the user closing it, which the device reports
// to the GameObject "WebBox" as UnitySendMessage does.
using System;
using UnityEngine;

namespace native
{
	[Flags]
	public enum WebBoxFlags
	{
		None = 0,
		Old = 1,
		Gree = 2,
	}

	public static class WebBoxFlagsExtension
	{
		public static bool HasFlag(WebBoxFlags value, WebBoxFlags flag)
		{
			return (value & flag) == flag;
		}
	}

	public static class WebBoxPlugin
	{
		/// <summary>Whether a view is open, and the page it last loaded.</summary>
		public static bool Open;
		public static string Url;
		private static bool visible_;

		public static bool Create()
		{
			Open = visible_ = true;
			return true;
		}

		public static void SetViewRect(int x, int y, int width, int height)
		{
			Console.WriteLine("[web view] at " + x + "," + y + " " + width + "x" + height);
		}

		public static void LoadUrl(string url)
		{
			Url = url;
			Console.WriteLine("[web view] " + url);
		}

		public static void Dispose()
		{
			Open = visible_ = false;
		}

		public static bool Visible()
		{
			return visible_;
		}

		public static void SetVisible(bool visible)
		{
			visible_ = visible;
		}

		public static void SetJavaScriptEnabled(bool enabled)
		{
		}

		public static void OpenAuthWebView(string url)
		{
			Console.WriteLine("[web view] sign-in " + url);
		}

		/// <summary>The user closes the view.</summary>
		public static void Close()
		{
			GameObject box = GameObject.Find("WebBox");
			if (box != null) {
				box.SendMessage("OnWebViewClose", "");
			}
		}
	}

	/// <summary>The older plug-in: the same view.</summary>
	public static class WebBoxPluginOld
	{
		public static bool Create() { return WebBoxPlugin.Create(); }
		public static void SetViewRect(int x, int y, int width, int height) { WebBoxPlugin.SetViewRect(x, y, width, height); }
		public static void LoadUrl(string url) { WebBoxPlugin.LoadUrl(url); }
		public static void Dispose() { WebBoxPlugin.Dispose(); }
		public static bool Visible() { return WebBoxPlugin.Visible(); }
		public static void SetVisible(bool visible) { WebBoxPlugin.SetVisible(visible); }
		public static void SetJavaScriptEnabled(bool enabled) { WebBoxPlugin.SetJavaScriptEnabled(enabled); }
		public static void OpenAuthWebView(string url) { WebBoxPlugin.OpenAuthWebView(url); }
	}
}
