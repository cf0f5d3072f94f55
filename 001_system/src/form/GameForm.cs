using bririlin.unity.ui;
using game;
using main;

namespace form
{
	/// <summary>
	/// The game screen: the team's date, money and medals; its soft labels open the main menu and the grand-prix menu.
	/// Its modes (race programme, moving, site extension, moving a building) show what they are
	/// for until decided or backed out of; the street band (chindon) walks across now and then.
	/// </summary>
	public class GameForm : MyFormBase
	{
		private const int MODE_NORMAL = 0;
		private const int MODE_PROGRAM = 1;
		private const int MODE_MOVING = 2;
		private const int MODE_EXTENTION = 3;
		private const int MODE_REPLACE = 4;
		private const int CHINDON_FRAMES = 160;

		private int mode_;
		private int extention_;
		private int chindon_ = -1;

		public GameForm() : base(2)
		{
		}

		public override bool Init()
		{
			// A mode set before the screen starts (moving a building, the debug menu's moving) stays.
			ChangeMode(mode_);
			apdat_.LoadMapResource(apdat_.mapFactory_);
			system.install.MyInstall.GetInstance().LaunchBonusFlow();
			return true;
		}

		private void ChangeMode(int mode)
		{
			mode_ = mode;
			if (mode == MODE_NORMAL) {
				SetSoftLabel(AppData.softLabels_[4], "", AppData.softLabels_[23], "");
			} else {
				SetSoftLabel(AppData.softLabels_[0], AppData.softLabels_[3], "", "");
			}
		}

		/// <summary>Shows the race programme chosen (save_.ints[22]); decide starts its race.</summary>
		public void ProgramMode()
		{
			ChangeMode(MODE_PROGRAM);
		}

		/// <summary>Moving the team's base elsewhere.</summary>
		public void MovingMode()
		{
			ChangeMode(MODE_MOVING);
		}

		/// <summary>Extending the team's site by n units.</summary>
		public void ExtentionMode(int n)
		{
			extention_ = n;
			ChangeMode(MODE_EXTENTION);
		}

		/// <summary>Moving a building's map piece; true as it starts.</summary>
		public bool ReplaceMode(object chip)
		{
			ChangeMode(MODE_REPLACE);
			return true;
		}

		public void AppearChindon()
		{
			chindon_ = 0;
		}

		public override bool Update()
		{
			// The debug menu's settings in the save: the frame rate, and the grounds' updating (118) and drawing (117) turned off by 1.
			if (apdat_.save_.ints[116] > 0 && formMan_.GetTargetFps() != apdat_.save_.ints[116]) {
				formMan_.SetTargetFps(apdat_.save_.ints[116]);
			}
			if (apdat_.save_.ints[118] == 0) {
				apdat_.UpdatePopupMessage();
				if (chindon_ >= 0 && ++chindon_ >= CHINDON_FRAMES) {
					chindon_ = -1;
				}
			}
			if (mode_ == MODE_NORMAL) {
				if (apdat_.IsPushSoftLabel(4)) {
					return Push(new SubForm(SubForm.TYPE_MAIN_MENU));
				}
				if (apdat_.IsPushSoftLabel(23)) {
					return Push(new SubForm(SubForm.TYPE_GRANDPRIX_MENU));
				}
			} else if (mode_ == MODE_PROGRAM && apdat_.save_.ints[22] >= 0 && apdat_.IsPushSoftLabel(0)) {
				return StartRace();
			} else if (apdat_.IsPushSoftLabel(0) || apdat_.IsPushSoftLabel(3)) {
				ChangeMode(MODE_NORMAL);
			}
			return true;
		}

		/// <summary>
		/// The programme's race (save slot 22) starts with the first crew that has a driver, in its
		/// car if it is ready, else in the first ready car of the garage: the race reads its entry,
		/// crew and car from save slots 24, 25 and 26.
		/// </summary>
		private bool StartRace()
		{
			ChangeMode(MODE_NORMAL);
			for (int i = 0; i < apdat_.groups_.Length; i++) {
				Group group = apdat_.groups_[i];
				Car car = group.car_ != null && group.car_.state_ == 0 ? group.car_ : apdat_.garage_.Find(c => c.state_ == 0);
				if (group.GetDriver() != null && car != null) {
					apdat_.save_.ints[24] = apdat_.save_.ints[22];
					apdat_.save_.ints[25] = i;
					apdat_.save_.ints[26] = car.id_;
					apdat_.save_.ints[91] = 0;
					return formMan_.ChangeCurrentForm(apdat_.frmRace_, false);
				}
			}
			apdat_.ExecEvent(222, null, null);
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
			int h = view_.GetGameHeight();
			g.SetColor(0, 64, 0);
			g.FillRect(0, 0, w, h);
			g.SetColor(255, 255, 255);
			g.DrawString(LT("<0>年目 <1>月", (apdat_.save_.ints[0] + 1) + "\t" + (apdat_.save_.ints[1] + 1)), 4, 4);
			g.DrawString(YEN(apdat_.save_.lngs[0]), w - 4, 4, Graphics.RIGHT);
			g.DrawString(LT("メダル <0>枚", apdat_.GetMedal()), w - 4, 20, Graphics.RIGHT);
			if (chindon_ >= 0 && apdat_.save_.ints[117] == 0) {
				apdat_.resGame_.DrawSeb(g, w - chindon_ * (w + 32) / CHINDON_FRAMES, h / 2, 0);
			}
			string caption = null;
			if (mode_ == MODE_PROGRAM) {
				int entry = apdat_.save_.ints[22];
				caption = LT("レースプログラム: <0>", entry >= 0 && entry < apdat_.entryData_.Length && apdat_.entryData_[entry] != null ? apdat_.entryData_[entry].name_ : "-");
			} else if (mode_ == MODE_MOVING) {
				caption = LT("引っ越し先を選んでください");
			} else if (mode_ == MODE_EXTENTION) {
				caption = LT("敷地を<0>区画広げます", extention_);
			} else if (mode_ == MODE_REPLACE) {
				caption = LT("移設先を選んでください");
			}
			if (caption != null) {
				g.SetColor(255, 255, 0);
				g.DrawString(caption, w / 2, 40, Graphics.HCENTER);
			}
			apdat_.DrawPopupMessage(g, h);
		}
	}
}
