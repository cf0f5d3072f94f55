using System.Collections.Generic;
using bririlin.unity.ui;

namespace main
{
	/// <summary>The queue of pop-up messages: the first is shown for a while above the bottom of the screen, then the next.</summary>
	public partial class AppData
	{
		private const int POPUP_FRAMES = 60;

		private class Popup
		{
			public string text_;
			public int id_;
			public int frame_;
		}

		private List<Popup> popups_ = new List<Popup>();

		/// <summary>Queues a message; id (-1 none) lets RemovePopupMessages take it back.</summary>
		public void AddPopupMessage(int type, string text, int id = -1, int a = 0, int b = 0, int c = 0)
		{
			popups_.Add(new Popup { text_ = text, id_ = id });
		}

		public void RemovePopupMessages(int id)
		{
			popups_.RemoveAll(p => p.id_ == id);
		}

		public void ClearPopupMessages()
		{
			popups_.Clear();
		}

		/// <summary>One frame of the queue: the shown message's time runs, and it goes when its time is up.</summary>
		public void UpdatePopupMessage()
		{
			if (popups_.Count > 0 && ++popups_[0].frame_ >= POPUP_FRAMES) {
				popups_.RemoveAt(0);
			}
		}

		public void DrawPopupMessage(Graphics g, int screenHeight)
		{
			if (popups_.Count == 0) {
				return;
			}
			int w = unity.GameMain.GAME_WIDTH;
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 224));
			g.FillRect(8, screenHeight - 48, w - 16, 20);
			TextLayout.Draw(g, popups_[0].text_, w / 2, screenHeight - 44, Graphics.GetColorOfRGB(0, 0, 0), Graphics.HCENTER);
		}
	}
}
