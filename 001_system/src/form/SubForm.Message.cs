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

		/// <summary>An event script "speaker&amp;words": the speaker is a character index.</summary>
		public static SubForm MakeEvent(string script, string p2)
		{
			string[] s = script.Split('&', 2);
			return MakeTalkForm(int.Parse(s[0]), s[1], p2);
		}

		/// <summary>Whether the screen is still open.</summary>
		public bool CheckUsable()
		{
			return IsAlive();
		}

		public override bool Update()
		{
			if ((type_ == TYPE_TALK || type_ == TYPE_DIALOG) && canvas_.CheckKeyPulse(KeyCode.A)) {
				return Pop();
			}
			return true;
		}

		public override void Draw(Graphics g)
		{
			if (type_ != TYPE_TALK && type_ != TYPE_DIALOG) {
				return;
			}
			int w = view_.GetGameWidth();
			int y = view_.GetGameHeight() / 2 - 40;
			g.SetColor(255, 255, 255);
			g.FillRect(10, y, w - 20, 80);
			g.SetColor(30, 30, 30);
			int ty = y + 4;
			foreach (string line in message_.Replace("<br>", "\n").Split('\n')) {
				g.DrawString(line, 20, ty);
				ty += 18;
			}
			AddTouch(2, 0, 0, w, view_.GetGameHeight(), 0);
		}
	}
}
