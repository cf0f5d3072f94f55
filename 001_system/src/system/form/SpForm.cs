using bririlin.unity.ui;

namespace system.form
{
	/// <summary>The menu's "SP" page: a notice window the game shows from its system menu; back closes it.</summary>
	public class SpForm : global::form.MyFormBase
	{
		public SpForm() : base(8)
		{
		}

		public override bool Init()
		{
			SetSoftLabel("", main.AppData.softLabels_[3], "", "");
			return true;
		}

		public override bool Update()
		{
			return !apdat_.IsPushSoftLabel(3) || Pop();
		}

		public override void Draw(Graphics g)
		{
			DrawWindow(g, 218, 120, LT("SP"), 8, 0, 0, 8);
		}
	}
}
