using bririlin.unity.ui;
using bririlin.unity.util;

namespace system.form
{
	/// <summary>
	/// The "connecting" wait shown while a worker talks to the server; it closes once the worker
	/// sets close_. A game form, as the worker's billing may set the game's touch values on it.
	/// </summary>
	public class ConnectForm : global::form.MyFormBase
	{
		public static volatile bool close_;

		public ConnectForm() : base(7)
		{
		}

		public override bool Update()
		{
			if (!close_) {
				return true;
			}
			close_ = false;
			return Pop();
		}

		public override void Draw(Graphics g)
		{
			g.SetColor(0, 0, 0);
			g.FillRect(60, 200, 200, 40);
			g.SetColor(255, 255, 255);
			g.DrawString(Language.LT("通信中..."), 160, 220, Graphics.HCENTER | Graphics.VCENTER);
		}
	}
}
