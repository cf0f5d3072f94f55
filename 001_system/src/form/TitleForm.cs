using bririlin.unity.ui;

namespace form
{
	/// <summary>The title screen: a new game, or the saved one when there is one.</summary>
	public class TitleForm : MyFormBase
	{
		private const int ROW_H = 28;

		private string[] rows_;

		public TitleForm() : base(1)
		{
		}

		public override bool Init()
		{
			rows_ = apdat_.ExistsGame() ? new string[] { LT("つづきから"), LT("はじめから") } : new string[] { LT("はじめから") };
			select_ = 0;
			SetSoftLabel("", "", "", "");
			system.lineup.MyLineup.GetInstance().Start();
			return true;
		}

		public override bool Update()
		{
			if (canvas_.CheckKeyRepeat(KeyCode.UP)) {
				select_ = (select_ + rows_.Length - 1) % rows_.Length;
			}
			if (canvas_.CheckKeyRepeat(KeyCode.DOWN)) {
				select_ = (select_ + 1) % rows_.Length;
			}
			if (canvas_.CheckKeyPulse(KeyCode.A)) {
				// The last row is always the new game.
				if (select_ == rows_.Length - 1 || !apdat_.LoadGame()) {
					apdat_.NewGame();
					apdat_.AutoSave();
					new NamePanel(system.friend.MyFriend.GetInstance().friSave_.strs[0].Get(), Welcome);
				}
				return formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
			}
			return true;
		}

		/// <summary>The name a new game asked for: the game keeps it and welcomes the player by it.</summary>
		private void Welcome(string name)
		{
			if (name != null) {
				apdat_.save_.strs[0] = name;
				apdat_.Push(SubForm.MakeTalkForm(0, name));
			}
		}

		public override void Draw(Graphics g)
		{
			int w = view_.GetGameWidth();
			int h = view_.GetGameHeight();
			g.SetColor(0, 0, 0);
			g.FillRect(0, 0, w, h);
			g.SetColor(255, 255, 255);
			g.DrawStringBold(UnityEngine.Application.productName, w / 2, h / 3, Graphics.GetColorOfRGB(0, 0, 128), Graphics.HCENTER);
			int y = h * 2 / 3;
			for (int i = 0; i < rows_.Length; i++, y += ROW_H) {
				g.SetColor(select_ == i ? Graphics.GetColorOfRGB(255, 255, 0) : Graphics.GetColorOfRGB(255, 255, 255));
				g.DrawString(rows_[i], w / 2, y, Graphics.HCENTER);
				AddTouch(2, w / 2 - 60, y - 4, 120, ROW_H - 4, VALUE_SELECT | i);
			}
		}
	}
}
