using bririlin.unity.ui;
using game;
using game.map;
using main;

namespace form
{
	/// <summary>
	/// The game screen: the team's date, money and medals over its grounds, whose buildings move on
	/// by the game clock; its soft labels open the main menu and the grand-prix menu, and a building
	/// chosen (tapped, or the cursor moved onto it and decided) opens its screen. Its modes (race
	/// programme, moving to another map, site extension, moving a building to the cell chosen) last
	/// until decided or backed out of; the street band (chindon) walks across now and then.
	/// </summary>
	public class GameForm : MyFormBase
	{
		private const int MODE_NORMAL = 0;
		private const int MODE_PROGRAM = 1;
		private const int MODE_MOVING = 2;
		private const int MODE_EXTENTION = 3;
		private const int MODE_REPLACE = 4;
		private const int CHINDON_FRAMES = 160;
		/// <summary>The touch zone of the grounds, and where the top corner of their site is drawn.</summary>
		private const int TOUCH_GROUNDS = 1;
		private const int GROUNDS_TOP = 64;

		private int mode_;
		private int extention_;
		private int chindon_ = -1;
		/// <summary>The cell the cursor is on.</summary>
		private int cursorX_;
		private int cursorY_;
		/// <summary>The map chosen to move to, and the building being moved.</summary>
		private int moveTo_;
		private Building replace_;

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
			moveTo_ = (apdat_.mapFactory_.number_ + 1) % game.factory.MapFactory.MAPS;
			ChangeMode(MODE_MOVING);
		}

		/// <summary>Extending the team's site by n units.</summary>
		public void ExtentionMode(int n)
		{
			extention_ = n;
			ChangeMode(MODE_EXTENTION);
		}

		/// <summary>Moving the building that stands on a map piece; true as it starts.</summary>
		public bool ReplaceMode(object chip)
		{
			foreach (object o in apdat_.mapFactory_.buildings_) {
				if (((Building)o).mapchip_ == chip) {
					replace_ = (Building)o;
				}
			}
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
				apdat_.UpdateGroups();
				if (chindon_ >= 0 && ++chindon_ >= CHINDON_FRAMES) {
					chindon_ = -1;
				}
				foreach (object o in apdat_.mapFactory_.buildings_) {
					((Building)o).Update(false);
					((Building)o).UpdateCrop();
				}
				ReceiveGifts();
			}
			// The arrows move the cursor over the site, or while moving choose the map.
			int size = apdat_.mapFactory_.size_;
			int dx = canvas_.CheckKeyRepeat(KeyCode.RIGHT) ? 1 : canvas_.CheckKeyRepeat(KeyCode.LEFT) ? -1 : 0;
			int dy = canvas_.CheckKeyRepeat(KeyCode.DOWN) ? 1 : canvas_.CheckKeyRepeat(KeyCode.UP) ? -1 : 0;
			if (mode_ == MODE_MOVING) {
				moveTo_ = (moveTo_ + dx + game.factory.MapFactory.MAPS) % game.factory.MapFactory.MAPS;
			} else if (dx != 0 || dy != 0) {
				cursorX_ = AppData.ClampMin(AppData.ClampMax(cursorX_ + dx, size - 1), 0);
				cursorY_ = AppData.ClampMin(AppData.ClampMax(cursorY_ + dy, size - 1), 0);
			}
			bool decide = canvas_.CheckKeyPulse(KeyCode.A) || apdat_.IsPushSoftLabel(0);
			if (mode_ == MODE_NORMAL) {
				if (apdat_.IsPushSoftLabel(4)) {
					return Push(new SubForm(SubForm.TYPE_MAIN_MENU));
				}
				if (apdat_.IsPushSoftLabel(23)) {
					return Push(new SubForm(SubForm.TYPE_GRANDPRIX_MENU));
				}
				Building building = apdat_.mapFactory_.GetBuilding(cursorX_, cursorY_);
				if (canvas_.CheckKeyPulse(KeyCode.A) && building != null) {
					SubForm info = new SubForm(SubForm.TYPE_BUILD_INFO);
					info.building_ = building;
					return Push(info);
				}
			} else if (mode_ == MODE_PROGRAM && apdat_.save_.ints[22] >= 0 && apdat_.IsPushSoftLabel(0)) {
				return StartRace();
			} else if (mode_ == MODE_MOVING && decide) {
				apdat_.AddPopupMessage(0, apdat_.MoveFactory(moveTo_) ? LT("引っ越しました") : LT("建物が敷地に入りきりません"));
				ChangeMode(MODE_NORMAL);
			} else if (mode_ == MODE_EXTENTION && decide) {
				apdat_.ExtendFactory(extention_);
				apdat_.AddPopupMessage(0, LT("敷地が広がりました"));
				ChangeMode(MODE_NORMAL);
			} else if (mode_ == MODE_REPLACE && decide) {
				if (replace_ == null || !apdat_.mapFactory_.IsFree(replace_, cursorX_, cursorY_, size)) {
					apdat_.AddPopupMessage(0, LT("そこには移設できません"));
					return true;
				}
				apdat_.mapFactory_.Put(replace_, cursorX_, cursorY_);
				apdat_.AddPopupMessage(0, LT("<0>を移設しました", replace_.GetName()));
				ChangeMode(MODE_NORMAL);
			} else if (apdat_.IsPushSoftLabel(0) || apdat_.IsPushSoftLabel(3)) {
				ChangeMode(MODE_NORMAL);
			}
			return true;
		}

		/// <summary>The mascot's gifts (the debug menu's delivery) go to the store, each told of.</summary>
		private void ReceiveGifts()
		{
			foreach (object[] gift in apdat_.audienceGifts_) {
				DataPack pack = (DataPack)gift[1];
				apdat_.store_.Add(pack.Get<data.ItemData>(), pack.num_);
				apdat_.AddPopupMessage(0, LT("<0>から<1>が届きました", apdat_.characters_[(int)gift[0]].name_ + "\t" + pack.GetName()));
			}
			apdat_.audienceGifts_.Clear();
		}

		/// <summary>A tap on the grounds puts the cursor on the cell tapped (the tap then counts as decide).</summary>
		public override bool OnTouchEvent(bririlin.unity.surface.TouchEvent e)
		{
			if (e.component.id == TOUCH_GROUNDS) {
				int[] cell = apdat_.mapFactory_.GetCellLocation(e.x - (view_.GetGameWidth() - MapChip.WIDTH) / 2, e.y - GROUNDS_TOP);
				cursorX_ = cell[0];
				cursorY_ = cell[1];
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
			if (apdat_.save_.ints[117] == 0) {
				DrawGrounds(g, w);
			}
			if (chindon_ >= 0 && apdat_.save_.ints[117] == 0) {
				apdat_.resGame_.DrawSeb(g, w - chindon_ * (w + 32) / CHINDON_FRAMES, h / 2, 0);
			}
			string caption = null;
			if (mode_ == MODE_PROGRAM) {
				int entry = apdat_.save_.ints[22];
				caption = LT("レースプログラム: <0>", entry >= 0 && entry < apdat_.entryData_.Length && apdat_.entryData_[entry] != null ? apdat_.entryData_[entry].name_ : "-");
			} else if (mode_ == MODE_MOVING) {
				caption = LT("引っ越し先を選んでください") + " < " + (moveTo_ + 1) + "/" + game.factory.MapFactory.MAPS + " >";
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

		/// <summary>
		/// The site's outline, each building (a blank mark with its name) and the cursor; cell
		/// (cx, cy)'s top corner is at the site's top corner plus AppData.GetIsometric(cx, cy).
		/// </summary>
		private void DrawGrounds(Graphics g, int w)
		{
			int size = apdat_.mapFactory_.size_;
			g.SetColor(255, 255, 255);
			g.DrawString(LT("敷地<0> <1>×<1>", (apdat_.mapFactory_.number_ + 1) + "\t" + size), 4, 20);
			DrawCell(g, w, 0, 0, size, size, Graphics.GetColorOfRGB(160, 220, 120));
			foreach (object o in apdat_.mapFactory_.buildings_) {
				Building b = (Building)o;
				MapChip c = (MapChip)b.mapchip_;
				int[] p = Corner(w, c.xi_, c.yi_);
				int[] q = Corner(w, c.xi_ + b.model_.GetWidthNum(), c.yi_ + b.model_.GetHeightNum());
				apdat_.DrawChipModel(g, b.model_, (p[0] + q[0]) / 2, (p[1] + q[1]) / 2, false, 0, false, false);
				g.SetColor(255, 255, 255);
				g.DrawString(b.IsConstructing() ? LT("<0>(建設中)", b.GetName()) : b.GetName() + " Lv" + b.level_, (p[0] + q[0]) / 2, (p[1] + q[1]) / 2, Graphics.HCENTER | Graphics.VCENTER);
			}
			DrawCell(g, w, cursorX_, cursorY_, 1, 1, Graphics.GetColorOfRGB(255, 255, 0));
			global::surface.GameView.AddTouch(g, TOUCH_GROUNDS, w / 2 - size * MapChip.WIDTH / 2, GROUNDS_TOP, size * MapChip.WIDTH, size * MapChip.HEIGHT);
		}

		/// <summary>The screen point of corner (cx, cy) of the site's cells: the top corner of cell (cx, cy).</summary>
		private int[] Corner(int w, int cx, int cy)
		{
			int[] p = apdat_.GetIsometric(cx, cy);
			return new int[] { w / 2 + p[0], GROUNDS_TOP + p[1] };
		}

		/// <summary>The outline of the w x h cells from cell (cx, cy).</summary>
		private void DrawCell(Graphics g, int width, int cx, int cy, int w, int h, int color)
		{
			int[][] p = { Corner(width, cx, cy), Corner(width, cx + w, cy), Corner(width, cx + w, cy + h), Corner(width, cx, cy + h) };
			g.SetColor(color);
			for (int i = 0; i < 4; i++) {
				g.DrawLine(p[i][0], p[i][1], p[(i + 1) % 4][0], p[(i + 1) % 4][1], 1);
			}
		}
	}
}
