using System.Collections.Generic;
using bririlin.unity.ui;

namespace form
{
	/// <summary>The menus, training and car repair (their Update is in SubForm.MenuUpdate.cs), the garage and research: rows, dispatch and drawing.</summary>
	public partial class SubForm
	{
		// The system and office menus are the sub-menus the main menu opens as 4 and 6.
		public const int TYPE_SYSTEM_MENU = 4;
		public const int TYPE_OFFICE_MENU = 6;
		public const int TYPE_STATUS_HINT = 233;
		public const int TYPE_BUILD_LIST = 234;
		public const int TYPE_GARAGE_LIST = 235;
		public const int TYPE_WAIRO_GIFT = 236;
		public const int TYPE_GRANDPRIX_MENU = 238;
		public const int TYPE_REPAIR_CAR = 239;
		/// <summary>The technologies that can be researched (main menu row 10).</summary>
		public const int TYPE_RESEARCH = 29;
		private const int MENU_ROW_H = 28;
		private const int MENU_W = 120;

		/// <summary>The menu items' labels by item id.</summary>
		private static readonly string[] MENU_ITEMS = {
			"システム", "設定", "ヘルプ", "遊び方", "チーム情報", "ゲーム終了", "トレーニング", "修理", "アイテム", "タイトルへ",
			"研究", "事務所", "", "", "レース日程", "グランプリ", "レース", "ガレージ", "人材", "メンバー一覧",
			"", "棄権", "財務", "", "", "", "建設", "", "スポンサー", "建物一覧",
			"フレンド", "フレンドボーナス", "早送り", "SP", "公式Twitter",
		};

		/// <summary>The member of the group whose cheer fired in this training, or null.</summary>
		public data.Character trainingCheer_;
		public bool trainingBigBonus_;

		/// <summary>The rows of a menu, the trainees and trainings, the cars to repair or fit, the technologies; false when the screen closed at once.</summary>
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
			case TYPE_TALENT_MENU:
				rows = new int[] { 6, 7, 8 };
				break;
			case TYPE_GARAGE_LIST:
			case TYPE_GARAGE:
				if (apdat_.garage_.Count == 0) {
					return Refuse(LT("車がありません"));
				}
				List<int> slots = new List<int>();
				foreach (data.PartsTypeData t in apdat_.partsTypeData_) {
					if (t != null) {
						slots.Add(t.id_);
					}
				}
				list2_ = slots.ToArray();
				SetSoftLabel(main.AppData.softLabels_[0], main.AppData.softLabels_[3], main.AppData.softLabels_[14], "");
				break;
			case TYPE_RESEARCH:
				List<int> techs = new List<int>();
				foreach (data.TechnologyData t in apdat_.technologyData_) {
					if (t != null && t.state_ == 1) {
						techs.Add(t.id_);
					}
				}
				if (techs.Count == 0) {
					return Refuse(LT("研究出来る物がありません"));
				}
				list1_ = techs.ToArray();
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
					if (apdat_.garage_[i].durability_ < apdat_.garage_[i].GetSpeck(0)) {
						cars.Add(i);
					}
				}
				if (cars.Count == 0) {
					return Refuse(LT("修理が必要な車がありません"));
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

		/// <summary>The frame of a menu, training, repair, the garage or research; the other types go on to UpdateScreen.</summary>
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
			case TYPE_TALENT_MENU:
				return TYPE_TALENT_MENU_Update();
			case TYPE_GARAGE_LIST:
			case TYPE_GARAGE:
				return TYPE_GARAGE_Update();
			case TYPE_RESEARCH:
				return TYPE_RESEARCH_Update();
			}
			return UpdateScreen();
		}

		/// <summary>Training, the repair of a car, or an item used on the team's first member.</summary>
		private bool TYPE_TALENT_MENU_Update()
		{
			int[] chosen = FrameMenu();
			if (chosen != null) {
				if (chosen[0] == 6) {
					Push(new SubForm(TYPE_TRAINING));
				} else if (chosen[0] == 7) {
					Push(new SubForm(TYPE_REPAIR_CAR));
				} else if (chosen[0] == 8) {
					SubForm f = new SubForm(TYPE_USE_CHARA_TOOL);
					foreach (game.Group group in apdat_.groups_) {
						if (f.chara_ == null && group.GetMemberNum() > 0) {
							f.chara_ = group.GetMembers()[0];
						}
					}
					Push(f);
				}
				return apdat_.RemoveAllMenuForms();
			}
			return true;
		}

		/// <summary>Up and down choose a car, left and right a part slot; decide fits the slot, the buy label opens the car shop.</summary>
		private bool TYPE_GARAGE_Update()
		{
			ScrollControl(apdat_.garage_.Count, apdat_.garage_.Count);
			page_ = Turn(page_, list2_.Length, KeyCode.LEFT, KeyCode.RIGHT);
			if (canvas_.CheckKeyPulse(KeyCode.A)) {
				SubForm f = new SubForm(TYPE_EQUIP_PARTS);
				f.car_ = apdat_.garage_[select_];
				f.arg1_ = list2_[page_];
				return Push(f);
			}
			if (apdat_.IsPushSoftLabel(14)) {
				return Push(new SubForm(TYPE_CAR_SHOP));
			}
			return !apdat_.IsPushSoftLabel(3) || Pop();
		}

		/// <summary>Decide opens the chosen technology's upgrade.</summary>
		private bool TYPE_RESEARCH_Update()
		{
			ScrollControl(list1_.Length, list1_.Length);
			if (canvas_.CheckKeyPulse(KeyCode.A)) {
				SubForm f = new SubForm(TYPE_TECH_UPGRADE);
				f.technology_ = apdat_.technologyData_[list1_[select_]];
				return Push(f);
			}
			return !apdat_.IsPushSoftLabel(3) || Pop();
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

		/// <summary>Draws a menu, training, repair, the garage or research; false for the other types.</summary>
		private bool DrawMenu(Graphics g)
		{
			switch (type_) {
			case TYPE_TRAINING:
				DrawTraining(g);
				return true;
			case TYPE_GARAGE_LIST:
			case TYPE_GARAGE:
				DrawGarage(g);
				return true;
			case TYPE_RESEARCH:
				DrawChoices(g, LT("研究"), System.Array.ConvertAll(list1_, t => apdat_.technologyData_[t].name_ + " Lv" + apdat_.technologyData_[t].level_));
				return true;
			case TYPE_REPAIR_CAR:
				game.Car car = apdat_.garage_[list1_[page_]];
				int[] w = DrawWindow(g, 218, 98, LT("修理する車"), 8, 0, 0, 8);
				g.SetColor(30, 30, 30);
				g.DrawString("< " + car.name_ + " " + (page_ + 1) + "/" + list1_.Length + " >", w[9], w[6] + 4);
				g.DrawString(LT("耐久") + " " + car.durability_ + "/" + car.GetSpeck(0), w[9], w[6] + 22);
				g.DrawString(LT("修理費") + " " + YEN(game.Group.GetRepairCost(car)) + " " + LT("<0>分", game.Group.GetRepairTime(car) / 60000), w[9], w[6] + 40);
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
			List<string> rows = new List<string>();
			foreach (int id in list1_) {
				data.TrainingData t = apdat_.trainingData_[id];
				rows.Add(t.name_ + " " + YEN(t.GetCost(chara_)) + " " + LT("体力") + t.stamina_);
			}
			List<string> lines = new List<string>();
			for (int i = 0; i < chara_.status_.Length; i++) {
				string gain = mode_ == 2 && list2_ != null && list2_[i] != 0 ? " +" + list2_[i] : "";
				lines.Add(data.Character.STATUSNAME[i] + " " + chara_.status_[i] + gain);
			}
			int[] w = DrawRows(g, LT("トレーニング"), "< " + chara_.name_ + " Lv" + chara_.level_ + " " + LT("体力") + " " + chara_.energy_ + "/" + chara_.GetEnergyMax() + " >", rows, lines);
			if (mode_ == 2 && trainingBigBonus_) {
				g.DrawString(LT("大成功!"), w[7], w[6] + 4, Graphics.RIGHT);
			}
		}

		/// <summary>The team's cars, the chosen one's specs with its parts' gains, and the part in the chosen slot.</summary>
		private void DrawGarage(Graphics g)
		{
			List<string> rows = new List<string>();
			foreach (game.Car c in apdat_.garage_) {
				rows.Add(c.name_ + " " + LT("耐久") + " " + c.durability_ + "/" + c.GetSpeck(0));
			}
			game.Car car = apdat_.garage_[select_];
			List<string> lines = new List<string>();
			for (int i = 1; i <= 4; i++) {
				int gain = 0;
				foreach (game.Parts p in car.parts_) {
					if (p != null) {
						gain += p.GetPerformance(i);
					}
				}
				lines.Add(data.CarData.SPECKNAMES[i] + " " + (car.GetSpeck(i) + gain) + (gain != 0 ? " (+" + gain + ")" : ""));
			}
			game.Parts fitted = car.parts_[list2_[page_]];
			DrawRows(g, LT("ガレージ"), "< " + apdat_.partsTypeData_[list2_[page_]].name_ + ": " + (fitted == null ? "-" : fitted.GetName()) + " >", rows, lines);
		}

		/// <summary>A titled window: a header line, rows to choose from (select_'s highlighted, a tap selects one), then lines; returns its layout as DrawWindow.</summary>
		private int[] DrawRows(Graphics g, string title, string header, List<string> rows, List<string> lines)
		{
			int[] w = DrawWindow(g, 218, 60 + (rows.Count + lines.Count) * 18, title, 8, 0, 0, 8);
			int y = w[6] + 4;
			g.SetColor(30, 30, 30);
			g.DrawString(header, w[9], y);
			for (int i = 0; i < rows.Count; i++) {
				y += 18;
				g.SetColor(i == select_ ? main.AppData.COLOR_SELECT_TEXT : Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString((i == select_ ? "> " : "  ") + rows[i], w[9], y);
				global::surface.GameView.AddTouch(g, 2, w[3], y, w[4], 18, VALUE_SELECT | i);
			}
			g.SetColor(30, 30, 30);
			foreach (string line in lines) {
				y += 18;
				g.DrawString(line, w[9], y);
			}
			return w;
		}
	}
}
