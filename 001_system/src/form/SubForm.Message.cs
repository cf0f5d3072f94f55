using bririlin.unity.ui;

namespace form
{
	/// <summary>The message screens: a dialog, a character's talk and an event's words, each closed by decide or a tap.</summary>
	public partial class SubForm
	{
		public const int TYPE_TALK = 0;
		public const int TYPE_DIALOG = 1;

		private string message_;

		public static SubForm MakeDialog(string text)
		{
			SubForm f = new SubForm(TYPE_DIALOG);
			f.message_ = text;
			return f;
		}

		public static SubForm MakeTalkForm(int charaId, string text, string p3)
		{
			SubForm f = new SubForm(TYPE_TALK);
			f.humanCharaIndex_ = charaId;
			f.message_ = text;
			return f;
		}

		/// <summary>The talk numbered talk (AppData.talks_), its &lt;0&gt;, &lt;1&gt;... filled by the tab-separated args.</summary>
		public static SubForm MakeTalkForm(int talk, string args)
		{
			string script = talk < main.AppData.talks_.Length ? main.AppData.talks_[talk] : "";
			return script.Contains('&') ? MakeEvent(LT(script, args), null) : MakeTalkForm(0, LT(script, args), null);
		}

		/// <summary>An event script "speaker&amp;words": the speaker is a character index.</summary>
		public static SubForm MakeEvent(string script, string p2)
		{
			string[] parts = script.Split('&', 2);
			return MakeTalkForm(int.Parse(parts[0]), parts[1], p2);
		}

		/// <summary>Whether the screen is still open.</summary>
		public bool CheckUsable()
		{
			return IsAlive();
		}

		/// <summary>Left and right choose a button; decide closes with its index in result_, back with -1.</summary>
		private bool MessageUpdate()
		{
			// The wait that FormManager sets when the speaker changes holds the input for its frames.
			if (wait_ > 0) {
				wait_--;
				return true;
			}
			if (selectButtons_ != null) {
				if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
					select_ = (select_ + 1) % selectButtons_.Length;
				} else if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
					select_ = (select_ - 1 + selectButtons_.Length) % selectButtons_.Length;
				}
			}
			if (canvas_.CheckKeyPulse(KeyCode.A)) {
				return Pop(select_);
			}
			if (apdat_.IsPushSoftLabel(3)) {
				return Pop();
			}
			return true;
		}

		private void MessageDraw(Graphics g)
		{
			int w = view_.GetGameWidth();
			int y = view_.GetGameHeight() / 2 - 40;
			g.SetColor(255, 255, 255);
			g.FillRect(10, y, w - 20, 80);
			g.SetColor(30, 30, 30);
			int ty = y + 4;
			foreach (string line in (message_ ?? "").Replace("<br>", "\n").Split('\n')) {
				g.DrawString(line, 20, ty);
				ty += 18;
			}
			if (selectButtons_ != null) {
				int bw = (w - 20) / selectButtons_.Length;
				for (int i = 0; i < selectButtons_.Length; i++) {
					g.SetColor(i == select_ ? main.AppData.COLOR_SELECT_TEXT : Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(selectButtons_[i], 10 + bw * i + bw / 2, y + 62, Graphics.HCENTER);
					global::surface.GameView.AddTouch(g, 2, 10 + bw * i, y + 58, bw, 22, VALUE_SELECT | i);
				}
				return;
			}
			AddTouch(2, 0, 0, w, view_.GetGameHeight(), 0);
		}
	}
}
