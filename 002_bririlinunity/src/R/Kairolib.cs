using bririlin.unity.ui;

namespace R.Library
{
	/// <summary>The framework library's pictures: windows, bars and the mascot, drawn as blank art.</summary>
	public class Kairolib
	{
		private static readonly Image MASCOT = new Image(24, 24);
		private static readonly Image CONNECTING = new Image(16, 16);

		public static void DrawConnectingAnim(Graphics g, int x, int y, bool small)
		{
			g.DrawImage(CONNECTING, x - 8, y - 8, 16, 16, 0, 0);
		}

		public class Window
		{
			/// <summary>A window frame of w x h at (x, y).</summary>
			public static void DrawRectLayer(Graphics g, float x, float y, float w, float h, int style, int variant)
			{
				g.FillRect(x, y, w, h);
			}

			/// <summary>A one-row bar; state 2 is the selected look.</summary>
			public static void DrawHorizontalLayer(Graphics g, float x, float y, float width, int state, int variant)
			{
				g.FillRect(x, y, width, 21);
			}
		}

		public class Kairokun
		{
			/// <summary>The mascot standing with its feet at (x, y).</summary>
			public static void Draw(Graphics g, int x, int y)
			{
				g.DrawImage(MASCOT, x - 12, y - 24, 24, 24, 0, 0);
			}
		}
	}
}
