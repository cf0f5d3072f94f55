using System.Collections.Generic;
using bririlin.unity.ui;

namespace game.ui
{
	/// <summary>Short notices in their colours, shown one at a time over whatever form is on top.</summary>
	public static class Toast
	{
		private const int FRAMES = 40;

		public static readonly int COLOR_AQUA = Graphics.GetColorOfRGB(0, 255, 255);

		private static readonly List<KeyValuePair<string, int>> queue_ = new List<KeyValuePair<string, int>>();
		private static int frame_;

		public static void Add(string text, int color)
		{
			queue_.Add(new KeyValuePair<string, int>(text, color));
		}

		/// <summary>Draws the first notice above the bottom of the screen; it goes when its time is up.</summary>
		public static void Draw(Graphics g)
		{
			if (queue_.Count == 0) {
				return;
			}
			int w = main.unity.GameMain.GAME_WIDTH;
			int y = Canvas.GetInstance().GetView().GetGameHeight() - 76;
			g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
			g.FillRect(8, y, w - 16, 20);
			TextLayout.Draw(g, queue_[0].Key, w / 2, y + 4, queue_[0].Value, Graphics.HCENTER);
			if (++frame_ >= FRAMES) {
				queue_.RemoveAt(0);
				frame_ = 0;
			}
		}
	}
}
