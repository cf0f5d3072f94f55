using bririlin.unity.ui;

namespace game.ui
{
	/// <summary>
	/// The tabs of a paged screen. A tapped tab, or left and right, is its decision until the
	/// screen takes it (CancelDecide makes it the current tab).
	/// </summary>
	public class SwipeBox
	{
		/// <summary>The touch value kind of a tab: the low bits are its index.</summary>
		public const int VALUE_TAB = 0x30000;

		private readonly string[] names_;
		private int current_;
		private int decide_ = -1;

		public SwipeBox(string[] names, int current)
		{
			names_ = names;
			current_ = current;
		}

		public int GetDecide()
		{
			if (decide_ == -1 && names_.Length > 1) {
				Canvas canvas = Canvas.GetInstance();
				if (canvas.CheckKeyPulse(KeyCode.LEFT)) {
					decide_ = (current_ - 1 + names_.Length) % names_.Length;
				} else if (canvas.CheckKeyPulse(KeyCode.RIGHT)) {
					decide_ = (current_ + 1) % names_.Length;
				}
			}
			return decide_;
		}

		public void Decide(int index)
		{
			decide_ = index;
		}

		public void CancelDecide()
		{
			if (decide_ != -1) {
				current_ = decide_;
			}
			decide_ = -1;
		}

		/// <summary>Whether a tab is being chosen this frame.</summary>
		public bool IsTouch()
		{
			return decide_ != -1;
		}

		public void Draw(Graphics g, int x, int y, int w, int h, object a)
		{
			int tw = w / names_.Length;
			for (int i = 0; i < names_.Length; i++) {
				g.SetColor(i == current_ ? Graphics.GetColorOfRGB(200, 60, 0) : Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(names_[i], x + tw * i + tw / 2, y + h - 14, Graphics.HCENTER);
				global::surface.GameView.AddTouch(g, 2, x + tw * i, y + h - 16, tw, 16, VALUE_TAB | i);
			}
		}
	}
}
