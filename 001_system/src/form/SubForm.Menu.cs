using System.Collections.Generic;
using bririlin.unity.ui;

namespace form
{
	/// <summary>The menus, training and car repair (their Update is in SubForm.4.cs): rows, dispatch and drawing.</summary>
	public partial class SubForm
	{
		// The system and office menus are the sub-menus the main menu opens as 4 and 6.
		public const int TYPE_SYSTEM_MENU = 4;
		public const int TYPE_OFFICE_MENU = 6;
		/// <summary>Frame of the training result after which decide ends it.</summary>
		private const int TYPE_GETITEM = 15;
		private const int TYPE_TUNEUPD_PARTS = 20;
		/// <summary>Save slots: the paid trainings taken, and the races entered.</summary>
		private const int TYPE_TUNE_MACHINE = 34;
		private const int TYPE_ENTRY_RACE = 35;
		public const int TYPE_STATUS_HINT = 233;
		public const int TYPE_BUILD_LIST = 234;
		public const int TYPE_GARAGE_LIST = 235;
		public const int TYPE_WAIRO_GIFT = 236;
		/// <summary>Id of a dialog asking to open the official site.</summary>
		public const int TYPE_DESIGNER_SELECT = 237;
		public const int TYPE_GRANDPRIX_MENU = 238;
		public const int TYPE_REPAIR_CAR = 239;
		private const int MENU_ROW_H = 28;
		private const int MENU_W = 120;

		/// <summary>The menu items' labels by item id.</summary>
		private static readonly string[] MENU_ITEMS = {
			"システム", "設定", "ヘルプ", "遊び方", "チーム情報", "ゲーム終了", "", "", "", "タイトルへ",
			"研究", "事務所", "", "", "レース日程", "グランプリ", "レース", "ガレージ", "人材", "メンバー一覧",
			"", "棄権", "財務", "", "", "", "建設", "", "スポンサー", "建物一覧",
			"フレンド", "フレンドボーナス", "早送り", "SP", "公式Twitter",
		};

		/// <summary>The member of the group whose cheer fired in this training, or null.</summary>
		public data.Character trainingCheer_;
		public bool trainingBigBonus_;

		/// <summary>The rows of a menu, the trainees and trainings, the cars to repair; false when the screen closed at once.</summary>
		private bool InitMenu()
		{
			int[] rows = null;
			switch (type_) {
			case TYPE_MAIN_MENU:
				rows = new int[] { 26, 16, 10, 17, 18, 11, 15, 14, 0 };
				SetSoftLabel(main.AppData.softLabels_[0], main.AppData.softLabels_[3], main.AppData.softLabels_[7], "");
				break;
			case TYPE_SYSTEM_MENU:
				rows = new int[] { 1, 2, 3, 30, 33, 34, 9, 5 };
				SetSoftLabel(main.AppData.softLabels_[0], main.AppData.softLabels_[3], main.AppData.softLabels_[11], "");
				break;
			case TYPE_OFFICE_MENU:
				rows = new int[] { 19, 29, 22, 28, 31, 4 };
				break;
			case TYPE_GRANDPRIX_MENU:
				rows = new int[] { 14, 15 };
				break;
			case TYPE_TRAINING:
				List<int> members = new List<int>();
				foreach (game.Group group in apdat_.groups_) {
					foreach (data.Character c in group.GetMembers()) {
						members.Add(c.id_);
					}
				}
				if (members.Count == 0) {
					return Refuse(LT("メンバーがいません"));
				}
				list3_ = members.ToArray();
				page_ = chara_ == null ? 0 : System.Math.Max(members.IndexOf(chara_.id_), 0);
				chara_ = apdat_.characters_[list3_[page_]];
				list1_ = System.Array.ConvertAll(System.Array.FindAll(apdat_.trainingData_, t => t != null), t => t.id_);
				SetSoftLabel(main.AppData.softLabels_[0], main.AppData.softLabels_[3], main.AppData.softLabels_[32], "");
				break;
			case TYPE_DIALOG:
				if (dialogExtension_ != null) {
					data.ItemData item = apdat_.itemData_[dialogExtension_[0]];
					message_ = value2_ == 0 ? LT("<0>はGPメダルで買えます", item.name_) : LT("<0>をGPメダル<1>枚で買います", item.name_ + "\t" + value2_);
					selectButtons_ = value2_ == 0 ? new string[] { LT("ショップへ"), LT("無料で貯める") } : LT(BUTTONSTR_HAI_IIE).Split('\t');
				}
				break;
			case TYPE_REPAIR_CAR:
				List<int> cars = new List<int>();
				for (int i = 0; i < apdat_.garage_.Count; i++) {
					cars.Add(i);
				}
				if (cars.Count == 0) {
					return Refuse(LT("車がありません"));
				}
				list1_ = cars.ToArray();
				SetSoftLabel(main.AppData.softLabels_[0], main.AppData.softLabels_[3], main.AppData.softLabels_[13], "");
				break;
			}
			if (rows != null && list1_ == null) {
				list1_ = rows;
				list2_ = new int[rows.Length];
				for (int i = 0; i < rows.Length; i++) {
					list2_[i] = 1;
					if (rows[i] == 16) {
						list2_[i] = apdat_.GetNormalEntries().Length > 0 || apdat_.save_.ints[22] != -1 ? 1 : 0;
					} else if (rows[i] == 10) {
						list2_[i] = System.Array.Exists(apdat_.technologyData_, t => t != null && t.state_ == 1) ? 1 : 0;
					}
				}
			}
			return true;
		}

		public bool IsMenu()
		{
			return type_ == TYPE_MAIN_MENU || type_ == TYPE_SYSTEM_MENU || type_ == TYPE_OFFICE_MENU || type_ == TYPE_GRANDPRIX_MENU
				|| type_ == TYPE_RACE_MENU || type_ == TYPE_TALENT_MENU;
		}

		/// <summary>The frame of a menu, training or repair; the other types go on to UpdateScreen.</summary>
		private bool UpdateMenu()
		{
			switch (type_) {
			case TYPE_MAIN_MENU:
				return TYPE_MAIN_MENU_Update();
			case TYPE_SYSTEM_MENU:
				return TYPE_SYSTEM_MENU_Update();
			case TYPE_OFFICE_MENU:
				return TYPE_OFFICE_MENU_Update();
			case TYPE_GRANDPRIX_MENU:
				return TYPE_GRANDPRIX_MENU_Update();
			case TYPE_RACE_MENU:
				return TYPE_RACE_MENU_Update();
			case TYPE_TRAINING:
			case TYPE_LEVELUP:
				return TYPE_TRAINING_Update();
			case TYPE_REPAIR_CAR:
				return TYPE_REPAIR_CAR_Update();
			}
			return UpdateScreen();
		}

		/// <summary>The level-ups left in ary1_ ({character id, levels, gains...}): the next one starts; false when none is left.</summary>
		public bool NextLevelUp()
		{
			if (++page_ >= ary1_.Size()) {
				return false;
			}
			int[] p = (int[])ary1_.ElementAt(page_);
			chara_ = apdat_.characters_[p[0]];
			list2_ = new int[p.Length - 2];
			System.Array.Copy(p, 2, list2_, 0, list2_.Length);
			mode_ = 1;
			frame_ = 0;
			return true;
		}

		/// <summary>Draws a menu, training or repair; false for the other types.</summary>
		private bool DrawMenu(Graphics g)
		{
			switch (type_) {
			case TYPE_TRAINING:
				DrawTraining(g);
				return true;
			case TYPE_REPAIR_CAR:
				game.Car car = apdat_.garage_[list1_[page_]];
				int[] w = DrawWindow(g, 218, 80, LT("修理する車"), 8, 0, 0, 8);
				g.SetColor(30, 30, 30);
				g.DrawString("< " + car.name_ + " " + (page_ + 1) + "/" + list1_.Length + " >", w[9], w[6] + 4);
				g.DrawString(LT("耐久") + " " + car.durability_, w[9], w[6] + 22);
				global::surface.GameView.AddTouch(2);
				return true;
			}
			if (list2_ == null || list1_ == null) {
				return false;
			}
			int x = x_ + 20;
			// A sub-menu opened low on the screen is lifted to stay above the soft labels.
			int y = System.Math.Min(y_ + 60, view_.GetGameHeight() - 20 - list1_.Length * MENU_ROW_H);
			for (int i = 0; i < list1_.Length; i++) {
				g.SetColor(i == select_ ? Graphics.GetColorOfRGB(60, 100, 200) : Graphics.GetColorOfRGB(250, 245, 230));
				g.FillRect(x, y + i * MENU_ROW_H, MENU_W, MENU_ROW_H - 2);
				g.SetColor(list2_[i] == 0 ? Graphics.GetColorOfRGB(150, 150, 150) : Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(LT(MENU_ITEMS[list1_[i]]), x + 8, y + i * MENU_ROW_H + 6);
				global::surface.GameView.AddTouch(g, 2, x, y + i * MENU_ROW_H, MENU_W, MENU_ROW_H - 2, VALUE_SELECT | i);
			}
			return true;
		}

		private void DrawTraining(Graphics g)
		{
			int[] w = DrawWindow(g, 218, 60 + (list1_.Length + chara_.status_.Length) * 18, LT("トレーニング"), 8, 0, 0, 8);
			int y = w[6] + 4;
			g.SetColor(30, 30, 30);
			g.DrawString("< " + chara_.name_ + " Lv" + chara_.level_ + " " + LT("体力") + " " + chara_.energy_ + "/" + chara_.GetEnergyMax() + " >", w[9], y);
			for (int i = 0; i < list1_.Length; i++) {
				data.TrainingData t = apdat_.trainingData_[list1_[i]];
				y += 18;
				g.SetColor(i == select_ ? main.AppData.COLOR_SELECT_TEXT : Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString((i == select_ ? "> " : "  ") + t.name_ + " " + YEN(t.GetCost(chara_)) + " " + LT("体力") + t.stamina_, w[9], y);
				global::surface.GameView.AddTouch(g, 2, w[3], y, w[4], 18, VALUE_SELECT | i);
			}
			g.SetColor(30, 30, 30);
			for (int i = 0; i < chara_.status_.Length; i++) {
				y += 18;
				string gain = mode_ == 2 && list2_ != null && list2_[i] != 0 ? " +" + list2_[i] : "";
				g.DrawString(data.Character.STATUSNAME[i] + " " + chara_.status_[i] + gain, w[9], y);
			}
			if (mode_ == 2 && trainingBigBonus_) {
				g.DrawString(LT("大成功!"), w[7], w[6] + 4, Graphics.RIGHT);
			}
		}
	}
}
