using System;
using System.Globalization;

namespace main
{
	/// <summary>
	/// The game's data and state: one instance for the whole run. Split by concern into partial
	/// files (AppData.Save.cs, AppData.Clock.cs, AppData.Money.cs, AppData.Forms.cs, ...).
	/// </summary>
	public partial class AppData
	{
		public static readonly int COLOR_SELECT_BG = bririlin.unity.ui.Graphics.GetColorOfRGB(255, 230, 150);
		public static readonly int COLOR_SELECT_TEXT = bririlin.unity.ui.Graphics.GetColorOfRGB(200, 60, 0);
		public static readonly int COLOR_RULED_LINE = bririlin.unity.ui.Graphics.GetColorOfRGB(200, 200, 200);

		private static AppData instance_;

		public static AppData GetInstance()
		{
			if (instance_ == null) {
				instance_ = new AppData();
			}
			return instance_;
		}

		/// <summary>2 Android, 3 iPhone: this build is the Android one.</summary>
		public static int GetPlatform()
		{
			return 2;
		}

		public static float Clamp(float v, float lo, float hi)
		{
			return Math.Min(Math.Max(v, lo), hi);
		}

		public static float ClampMax(float v, float max)
		{
			return Math.Min(v, max);
		}

		public static int ClampMax(int v, int max)
		{
			return Math.Min(v, max);
		}

		public static int ClampMin(int v, int min)
		{
			return Math.Max(v, min);
		}

		public static long ClampMin(long v, long min)
		{
			return Math.Max(v, min);
		}

		/// <summary>1234567 gives "1,234,567".</summary>
		public static string CommaSeparate(long v)
		{
			return v.ToString("#,0", CultureInfo.InvariantCulture);
		}

		/// <summary>Fills a rectangle shading from c1 to c2, top to bottom (dir 0) or left to right (dir 1), in 8 bands.</summary>
		public static void FillGradientRect(bririlin.unity.ui.Graphics g, int x, int y, int w, int h, int c1, int c2, int dir)
		{
			const int BANDS = 8;
			bririlin.unity.ui.Graphics.ColorElements a = bririlin.unity.ui.Graphics.GetColorElements(c1);
			bririlin.unity.ui.Graphics.ColorElements b = bririlin.unity.ui.Graphics.GetColorElements(c2);
			int len = dir == 0 ? h : w;
			for (int i = 0; i < BANDS; i++) {
				int from = len * i / BANDS;
				int to = len * (i + 1) / BANDS;
				g.SetColor(a.R + (b.R - a.R) * i / (BANDS - 1), a.G + (b.G - a.G) * i / (BANDS - 1), a.B + (b.B - a.B) * i / (BANDS - 1));
				if (dir == 0) {
					g.FillRect(x, y + from, w, to - from);
				} else {
					g.FillRect(x + from, y, to - from, h);
				}
			}
		}

		/// <summary>Sound effects: no sound is shipped, so nothing plays.</summary>
		public void PlaySe(int id)
		{
		}

		public void PlayJingle(int id, int a)
		{
		}

		public int[] IntegerVectorToIntAry(java.util.Vector v)
		{
			return Util.IntegerVectorToIntAry(v);
		}
	}
}
