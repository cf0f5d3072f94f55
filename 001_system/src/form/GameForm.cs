using bririlin.unity.ui;
using main;

namespace form
{
	/// <summary>The game screen: the team's date, money and medals; its soft label opens the main menu.</summary>
	public class GameForm : MyFormBase
	{
		public GameForm() : base(2)
		{
		}

		public override bool Init()
		{
			SetSoftLabel(AppData.softLabels_[4], "", "", "");
			return true;
		}

		public override bool Update()
		{
			if (apdat_.IsPushSoftLabel(4)) {
				return Push(new SubForm(SubForm.TYPE_MAIN_MENU));
			}
			return true;
		}

		/// <summary>Leaving the game screen (another screen, the title, the end of the program) saves the game.</summary>
		public override bool Finish()
		{
			apdat_.AutoSave();
			return true;
		}

		public override void Draw(Graphics g)
		{
			int w = view_.GetGameWidth();
			g.SetColor(0, 64, 0);
			g.FillRect(0, 0, w, view_.GetGameHeight());
			g.SetColor(255, 255, 255);
			g.DrawString(LT("<0>年目 <1>月", (apdat_.save_.ints[0] + 1) + "\t" + (apdat_.save_.ints[1] + 1)), 4, 4);
			g.DrawString(YEN(apdat_.save_.lngs[0]), w - 4, 4, Graphics.RIGHT);
			g.DrawString(LT("メダル <0>枚", apdat_.GetMedal()), w - 4, 20, Graphics.RIGHT);
		}
	}
}
