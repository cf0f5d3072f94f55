using System.Collections.Generic;
using bririlin.unity.ui;
using bririlin.unity.util;
using data;
using game;
using game.map;

namespace form
{
	/// <summary>Each screen type's opening, frame and drawing (InitScreen, UpdateScreen, DrawScreen), and the screens' code that is not kept elsewhere.</summary>
	public partial class SubForm
	{
		private const int REVEAL_FRAMES = 10;
		/// <summary>The state of a licence the team holds.</summary>
		private const int LICENSE_HELD = 2;
		private const int CHINDON_FRAMES = 60;
		private const int HEAD_OPTIONS = 6;
		private const int TECH_POINTS = 10;
		private const int ITEM_FUEL = 0;
		private const int ITEM_NITRO = 1;

		public Building building_;
		public Movie movie_;
		public Process process_;

		/// <summary>Runs the opening a screen has; false when the screen closed at once.</summary>
		private bool InitScreen()
		{
			switch (type_) {
			case TYPE_CAR_SHOP:
			case TYPE_ITEM_SHOP:
			case TYPE_TREASURE_SHOP:
			case 95:
				TYPE_CAR_SHOP_Init();
				break;
			case TYPE_STORE:
			case TYPE_EVOLUTION_SELECT:
				TYPE_STORE_Init();
				break;
			case TYPE_DEVELOPED_MACHINE:
				if (apdat_.groups_[arg1_].car_ == null) {
					return Refuse(LT("車がありません"));
				}
				TYPE_DEVELOPED_MACHINE_Init();
				break;
			case TYPE_MARKET_RIREKI:
				TYPE_MARKET_RIREKI_Init();
				break;
			case TYPE_KIYAKU:
				select_ = 101;
				break;
			case TYPE_RECEIVED_MARKET:
				if (applyTask_ == null && data_ == null) {
					return Pop();
				}
				// The billing hands a purchase with notice to this screen, which delivers it.
				if (applyTask_ != null) {
					system.billing.MyBilling.GetInstance().Provisioning(applyTask_);
				}
				break;
			case TYPE_CHINDON:
				TYPE_CHINDON_Init();
				break;
			case TYPE_BUY_BILLING_ITEM:
				TYPE_BUY_BILLING_ITEM_Init();
				break;
			case TYPE_BILLING_ERR:
				TYPE_BILLING_ERR_Init();
				break;
			case TYPE_MARKET_NOTES:
				return TYPE_MARKET_NOTES_Init();
			case TYPE_BOX_OPEN:
				TYPE_BOX_OPEN_Init();
				break;
			case TYPE_WAIRO_GIFT:
				store_.Add(data_.Get<ItemData>(), data_.opt_[0]);
				break;
			case TYPE_NEW_ENTRY:
				if (entry_ == null) {
					int[] entries = apdat_.GetNormalEntries();
					if (entries.Length == 0) {
						return Refuse(LT("エントリーできるレースがありません"));
					}
					entry_ = apdat_.entryData_[entries[0]];
				}
				TYPE_NEW_ENTRY_Init();
				break;
			case TYPE_FRIENDAUB_EDIT:
				TYPE_FRIENDAUB_EDIT_Init();
				break;
			case TYPE_FRIENDAUB_GET:
				TYPE_FRIENDAUB_GET_Init();
				break;
			case TYPE_LICENSE_ACQUIRE:
				license_.ChangeState(LICENSE_HELD);
				TYPE_LICENSE_ACQUIRE_Init();
				break;
			case TYPE_USE_CHARA_TOOL:
				if (!System.Array.Exists(apdat_.useItemData_, i => i.GetStock() > 0 && (i.useType_ == 0 || (i.useType_ == 2 && chara_.Check(4L))))) {
					return Refuse(LT("使えるアイテムがありません"));
				}
				TYPE_USE_CHARA_TOOL_Init();
				break;
			case TYPE_TECH_UPGRADE:
				TYPE_TECH_UPGRADE_Init();
				if (list1_.Length == 0) {
					return Refuse(LT("強化できる技術がありません"));
				}
				break;
			case TYPE_USE_TOOL_CHARA:
				if (list1_.Length == 0) {
					return Refuse(LT("使える人がいません"));
				}
				chara_ = apdat_.characters_[list1_[page_]];
				break;
			case TYPE_BUILD:
			case TYPE_BUILD_INFO:
				if (building_ == null) {
					list1_ = System.Array.ConvertAll(System.Array.FindAll(apdat_.chipModels_, m => m != null && m.state_ == 1), m => m.id_);
					if (list1_.Length == 0) {
						return Refuse(LT("建設できる物がありません"));
					}
					chipModel_ = apdat_.chipModels_[list1_[page_]];
				}
				break;
			case TYPE_BUILD_UPGRADE:
				message_ = LT("<0>をアップグレードします", building_.GetName()) + "\n" + YEN(building_.GetUpgradeCost(-1));
				selectButtons_ = LT(BUTTONSTR_HAI_IIE).Split('\t');
				break;
			case TYPE_HEAD_SELECT:
				string[] heads = new string[HEAD_OPTIONS];
				for (int i = 0; i < heads.Length; i++) {
					heads[i] = "" + (i + 1);
				}
				swipeBox_ = new game.ui.SwipeBox(heads, 0);
				break;
			case TYPE_EQUIP_PARTS:
				if (car_ == null && apdat_.garage_.Count == 0) {
					return Refuse(LT("車がありません"));
				}
				TYPE_EQUIP_PARTS_Init();
				break;
			case TYPE_ENTRY_LIST:
				list1_ = apdat_.GetNormalEntries();
				if (list1_.Length == 0) {
					return Refuse(LT("エントリーできるレースがありません"));
				}
				break;
			case TYPE_MEC_TRAINING_MEMBER:
				List<int> mechanics = new List<int>();
				foreach (Group gr in apdat_.groups_) {
					mechanics.AddRange(main.Util.IntegerVectorToIntAry(gr.mechanic_));
				}
				list1_ = mechanics.ToArray();
				list2_ = System.Array.ConvertAll(list1_, m => -1);
				break;
			case TYPE_PARKING_SELECT:
				// The parking building offers the cars parked nowhere, the statue the garage's cars not in state 1.
				List<Car> cars = building_.model_.id_ == 254 ? apdat_.GetParkingCarList(null) : apdat_.garage_.FindAll(c => c.state_ != 1);
				list1_ = cars.ConvertAll(c => apdat_.garage_.IndexOf(c)).ToArray();
				break;
			}
			return true;
		}

		/// <summary>Closes this screen at once with a message why.</summary>
		private bool Refuse(string text)
		{
			Pop();
			return apdat_.Push(MakeDialog(text));
		}

		/// <summary>The frame of a screen whose Update is written here; the other types are plain windows.</summary>
		private bool UpdateScreen()
		{
			switch (type_) {
			case TYPE_CAR_SHOP:
			case TYPE_ITEM_SHOP:
			case TYPE_TREASURE_SHOP:
			case 95:
				return TYPE_CAR_SHOP_Update();
			case TYPE_STORE:
			case TYPE_EVOLUTION_SELECT:
				return TYPE_STORE_Update();
			case TYPE_BUILD_INFO:
				if (GetBuildingChoices() != null) {
					ScrollControl(2, 2);
				}
				return TYPE_BUILD_INFO_Update();
			case TYPE_MEC_TRAINING_MEMBER:
			case TYPE_PARKING_SELECT:
			case 27:
				return BuildingChoiceUpdate();
			case TYPE_HEAD_SELECT:
				return TYPE_HEAD_SELECT_Update();
			case TYPE_EQUIP_PARTS:
				return TYPE_EQUIP_PARTS_Update();
			case TYPE_BUILD_UPGRADE:
				return MessageUpdate();
			case TYPE_DEVELOPED_MACHINE:
				return TYPE_DEVELOPED_MACHINE_Update();
			case TYPE_MARKET_RIREKI:
				return TYPE_MARKET_RIREKI_Update();
			case TYPE_KIYAKU:
				return TYPE_KIYAKU_Update();
			case TYPE_RECEIVED_MARKET:
			case 164:
				frame_++;
				return frame_ < 50 || !(canvas_.CheckKeyPulse(KeyCode.A) || apdat_.IsPushSoftLabel(3)) || Pop();
			case TYPE_CHINDON:
				return process_.Frame() || Pop();
			case TYPE_BUY_BILLING_ITEM:
				return TYPE_BUY_BILLING_ITEM_Update();
			case TYPE_USE_TOOL:
			case TYPE_USE_TOOL_CHARA:
			case TYPE_USE_CHARA_TOOL:
				return UseToolUpdate();
			case TYPE_TECH_UPGRADE:
				return TYPE_TECH_UPGRADE_Update();
			case TYPE_FRIENDAUB_EDIT:
				return TYPE_FRIENDAUB_EDIT_Update();
			case TYPE_PARTS_INFO:
			case TYPE_EVOLUTION_WINDOW:
				return PagerUpdate();
			case TYPE_ENTRY_LIST:
				return TYPE_ENTRY_LIST_Update();
			case TYPE_BUILD:
				return TYPE_BUILD_Update();
			case TYPE_BILLING_ERR:
			case TYPE_BOX_OPEN:
			case TYPE_WAIRO_GIFT:
			case TYPE_NEW_ENTRY:
			case TYPE_FRIENDAUB_GET:
			case TYPE_LICENSE_ACQUIRE:
				frame_++;
				return !(canvas_.CheckKeyPulse(KeyCode.A) || apdat_.IsPushSoftLabel(3)) || Pop();
			}
			return PlainUpdate();
		}

		/// <summary>Draws a screen whose Draw is in the parts; false for the other types.</summary>
		private bool DrawScreen(Graphics g)
		{
			switch (type_) {
			case TYPE_CAR_SHOP:
			case TYPE_ITEM_SHOP:
			case TYPE_TREASURE_SHOP:
			case 95:
				TYPE_CAR_SHOP_Draw(g);
				break;
			case TYPE_STORE:
			case TYPE_EVOLUTION_SELECT:
				TYPE_STORE_Draw(g);
				break;
			case TYPE_BUILD_UPGRADE:
				MessageDraw(g);
				break;
			case TYPE_DEVELOPED_MACHINE:
				TYPE_DEVELOPED_MACHINE_Draw(g);
				break;
			case TYPE_MARKET_RIREKI:
				TYPE_MARKET_RIREKI_Draw(g);
				break;
			case TYPE_KIYAKU:
				TYPE_KIYAKU_Draw(g);
				break;
			case TYPE_RECEIVED_MARKET:
			case 164:
				TYPE_RECEIVED_MARKET_Draw(g);
				break;
			case TYPE_CHINDON:
				process_.Paint(g);
				break;
			case TYPE_BUILD:
				DrawChoices(g, LT("建設"), System.Array.ConvertAll(list1_, m => apdat_.chipModels_[m].name_ + " " + YEN(apdat_.chipModels_[m].price_) + " " + LT("在庫<0>", apdat_.chipModels_[m].stock_)));
				break;
			case TYPE_ENTRY_LIST:
				TYPE_ENTRY_LIST_Draw(g);
				break;
			case TYPE_MEC_TRAINING_MEMBER:
				List<string> rows = new List<string>();
				for (int i = 0; i < list1_.Length; i++) {
					rows.Add((list2_[i] == -1 ? "  " : "* ") + apdat_.characters_[list1_[i]].name_ + " Lv" + apdat_.characters_[list1_[i]].level_);
				}
				rows.Add(LT("教育を開始") + " " + YEN(GetTrainingCost()));
				DrawChoices(g, LT("メカニックの教育"), rows);
				break;
			case TYPE_PARKING_SELECT:
				DrawChoices(g, LT("駐車する車"), System.Array.ConvertAll(list1_, c => apdat_.garage_[c].name_));
				break;
			case 27:
				DrawChoices(g, LT("スポンサー"), System.Array.ConvertAll(list1_, s => apdat_.sponsorData_[s].name_));
				break;
			default:
				return DrawPlainScreen(g);
			}
			return true;
		}

		/// <summary>The screens drawn as a titled window with their lines.</summary>
		private bool DrawPlainScreen(Graphics g)
		{
			string title;
			List<string> lines = new List<string>();
			switch (type_) {
			case TYPE_BUY_BILLING_ITEM:
				title = LT("購入");
				lines.Add(itemData_ == null ? "" : itemData_.name_);
				lines.Add(LT("接続中…"));
				break;
			case TYPE_BOX_OPEN:
				title = LT("箱を開けた");
				lines.Add(data_ == null ? "" : data_.GetName());
				break;
			case TYPE_WAIRO_GIFT:
				title = LT("報告");
				lines.Add(data_.GetName() + data_.Get<ItemData>().GetNumText(data_.opt_[0]));
				lines.Add(LT("アイテムが無事に届きました"));
				break;
			case TYPE_NEW_ENTRY:
				title = LT("新規エントリー");
				lines.Add(entry_.name_ ?? "");
				lines.Add(circuit_.name_);
				lines.Add(car_ == null ? LT("車がありません") : car_.name_);
				lines.Add(chara_ == null ? LT("ドライバーがいません") : chara_.name_);
				break;
			case TYPE_FRIENDAUB_GET:
				title = LT("フレンドボーナス");
				lines.Add(LT("フレンドボーナスを獲得しました"));
				break;
			case TYPE_LICENSE_ACQUIRE:
				title = LT("ライセンス取得");
				lines.Add(license_.name_);
				break;
			case TYPE_USE_TOOL:
				title = LT("アイテム使用");
				lines.Add(LT("<0>を使います", itemData_.name_));
				lines.Add(LT("所持") + " " + itemData_.GetNumText(itemData_.GetStock()));
				break;
			case TYPE_USE_TOOL_CHARA:
			case TYPE_USE_CHARA_TOOL:
				title = LT("アイテム使用");
				lines.Add("< " + chara_.name_ + " " + chara_.energy_ + "/" + chara_.GetEnergyMax() + " >");
				lines.Add(LT("<0>を使います", itemData_.name_) + " " + itemData_.GetNumText(itemData_.GetStock()));
				break;
			case TYPE_FRIENDAUB_EDIT:
				title = LT("フレンドボーナス編集");
				for (int i = 0; i < list2_.Length; i++) {
					lines.Add((i == selects_[1] ? "> " : "  ") + (i + 1) + ": " + (list2_[i] < 0 ? "-" : "" + flist1_[list2_[i]]));
				}
				for (int i = 0; i < list1_.Length; i++) {
					lines.Add((i == selects_[0] ? "* " : "  ") + flist1_[list1_[i]]);
				}
				break;
			case TYPE_PARTS_INFO:
				title = LT("パーツ情報");
				Parts part = (Parts)ary1_.ElementAt(page_);
				lines.Add("< " + part.GetName() + " " + (page_ + 1) + "/" + ary1_.Size() + " >");
				lines.Add(part.GetExplain());
				foreach (int[] perf in part.GetData().performance_) {
					lines.Add(CarData.SPECKNAMES[perf[0]] + " +" + part.GetPerformance(perf[0]));
				}
				break;
			case TYPE_EVOLUTION_WINDOW:
				title = LT("進化");
				lines.Add("< " + ((DataPack)ary1_.ElementAt(page_)).GetName() + " >");
				break;
			case TYPE_BILLING_ERR:
				int[] r = DrawWindow(g, 190, 170, LT("通信エラー"), 8, 0, 0, 8);
				textLay_.Draw(g, r[9], r[6] + 4);
				return true;
			case TYPE_BUILD_INFO:
				return DrawBuildInfo(g);
			case TYPE_HEAD_SELECT:
				int[] h = DrawWindow(g, 218, 120, LT("顔を選ぶ"), 8, 24, 0, 4);
				swipeBox_.Draw(g, h[3], h[0], h[4], h[6] - h[0], null);
				for (int i = 0; i < HEAD_OPTIONS; i++) {
					apdat_.resHead_.DrawSeb(g, h[9] + i * h[10] / HEAD_OPTIONS, h[6] + 20, i);
				}
				return true;
			case TYPE_EQUIP_PARTS:
				TYPE_EQUIP_PARTS_Draw(g);
				return true;
			case TYPE_TECH_UPGRADE:
				TYPE_TECH_UPGRADE_Draw(g);
				return true;
			default:
				return false;
			}
			int[] w = DrawLines(g, title, lines);
			if (type_ == TYPE_PARTS_INFO) {
				DrawKeyButton(g, LT("捨てる"), w[7] - 40, w[2] + 2, KeyCode.E);
			} else {
				global::surface.GameView.AddTouch(2);
			}
			return true;
		}

		// ---- the developed machine: its specs revealed one by one against the design

		private void TYPE_DEVELOPED_MACHINE_Init()
		{
			Car car = apdat_.groups_[arg1_].car_;
			list5_ = main.Util.ArrayCopy(car.GetData().speck_);
			list1_ = new int[] { car.GetSpeck(1), car.GetSpeck(2), car.GetSpeck(3) };
			list2_ = new int[list1_.Length];
			list3_ = new int[] { main.Util.Sum(list1_), list5_[1] + list5_[2] + list5_[3] };
			resEvents_ = new ResourceManager[6];
			eventIds_ = new int[] { 2 };
			SetEvent(0);
		}

		private bool TYPE_DEVELOPED_MACHINE_Update()
		{
			frame_++;
			if (select_ < list1_.Length) {
				if (canvas_.CheckKeyPulse(KeyCode.A)) {
					select_ = list1_.Length;
				} else if (frame_ % REVEAL_FRAMES == 0) {
					select_++;
				}
				return true;
			}
			if (canvas_.CheckKeyPulse(KeyCode.A) || apdat_.IsPushSoftLabel(3)) {
				// The new records are kept once they have been shown.
				int[] record = apdat_.groups_[arg1_].car_.GetData().highRecord_;
				for (int i = 0; i < list1_.Length; i++) {
					record[i] = System.Math.Max(record[i], list1_[i]);
				}
				return Pop();
			}
			return true;
		}

		/// <summary>Loads the event art of eventIds_[index].</summary>
		private void SetEvent(int index)
		{
			int id = eventIds_[index];
			resEvents_[id] = new ResourceManager("event" + id + ".inf");
			resEvents_[id].Load(null, 3);
		}

		// ---- medal history, terms, billing

		private bool TYPE_MARKET_RIREKI_Update()
		{
			if (canvas_.CheckKeyPulse(KeyCode.LEFT | KeyCode.RIGHT)) {
				page_ = 1 - page_;
				select_ = 0;
				scrollValue_ = 0;
			}
			ScrollControl(page_ == 0 ? ary1_.Size() : main.AppData.ClampMax(system.coin.MyCoin.GetInstance().GetLog().Count, 100), 7);
			return !apdat_.IsPushSoftLabel(3) || Pop();
		}

		/// <summary>Touch 100 reads the terms, 101 (or decide) agrees and closes with 0.</summary>
		private bool TYPE_KIYAKU_Update()
		{
			frame_++;
			if (canvas_.CheckKeyPulse(KeyCode.A)) {
				if (select_ == 100) {
					select_ = 101;
					return Push(new SubForm(TYPE_MARKET_NOTES));
				}
				return Pop(0);
			}
			return true;
		}

		/// <summary>Runs the app store's purchase of itemData_'s product; a purchase that does not go through ends with a notice.</summary>
		private bool TYPE_BUY_BILLING_ITEM_Update()
		{
			system.billing.MyBilling billing = system.billing.MyBilling.GetInstance();
			system.billing.ui.BillingItem item = itemData_ == null ? null : billing.GetItem(itemData_.productId_);
			Pop();
			if (item == null || !billing.StartPurchase(item)) {
				return apdat_.Push(MakeDialog(system.BririlinText.LT("購入できませんでした")));
			}
			return true;
		}

		// ---- the chindon band's visit

		private void InitChindon()
		{
			frame_ = 0;
		}

		/// <summary>The band plays across the screen; when it has gone (or decide), it walks on the game screen.</summary>
		private bool ProChindon()
		{
			if (++frame_ >= CHINDON_FRAMES || canvas_.CheckKeyPulse(KeyCode.A)) {
				apdat_.frmGame_.AppearChindon();
				return false;
			}
			return true;
		}

		private void DrawChindon(Graphics g)
		{
			apdat_.resGame_.DrawSeb(g, view_.GetGameWidth() - frame_ * 4, 167, 0, frame_ % 4);
			g.SetColor(255, 255, 255);
			g.DrawString(LT("ちんどん屋がやって来た!"), view_.GetGameWidth() / 2, 167 - 40, Graphics.HCENTER);
			global::surface.GameView.AddTouch(2);
		}

		// ---- items used on people

		/// <summary>USE_TOOL uses itemData_ at decide; the two person pickers page through list1_ with left and right first.</summary>
		private bool UseToolUpdate()
		{
			if (type_ != TYPE_USE_TOOL && (canvas_.CheckKeyRepeat(KeyCode.LEFT) || canvas_.CheckKeyRepeat(KeyCode.RIGHT))) {
				int d = canvas_.CheckKeyRepeat(KeyCode.LEFT) ? -1 : 1;
				page_ = (page_ + d + list1_.Length) % list1_.Length;
				if (type_ == TYPE_USE_CHARA_TOOL) {
					itemData_ = apdat_.itemData_[list1_[page_]];
				} else {
					chara_ = apdat_.characters_[list1_[page_]];
				}
			}
			if (canvas_.CheckKeyPulse(KeyCode.A)) {
				UseItem(itemData_, type_ == TYPE_USE_TOOL ? null : chara_);
				return Pop(type_ == TYPE_USE_CHARA_TOOL ? 1 : -1);
			}
			return !apdat_.IsPushSoftLabel(3) || Pop();
		}

		/// <summary>
		/// Uses one of item, which fills the item's data_[0][0] percent of the maximum: of a
		/// person's energy, or with nobody, of the fuel or nitro stock.
		/// </summary>
		private void UseItem(ItemData item, Character chara)
		{
			item.SubStock(1);
			int percent = item.data_[0][0];
			if (chara != null) {
				chara.energy_ = main.AppData.ClampMax(chara.energy_ + chara.GetEnergyMax() * percent / 100, chara.GetEnergyMax());
			} else if (item.id_ == ITEM_FUEL) {
				apdat_.AddFuel(apdat_.GetFuelMax() * percent / 100);
			} else if (item.id_ == ITEM_NITRO) {
				apdat_.AddNitro(apdat_.GetNitroMax() * percent / 100);
			}
			apdat_.AddPopupMessage(0, LT("<0>を使いました", item.name_));
		}

		// ---- technology

		private bool TYPE_TECH_UPGRADE_Update()
		{
			page_ = Turn(page_, list1_.Length, KeyCode.LEFT, KeyCode.RIGHT);
			if (canvas_.CheckKeyPulse(KeyCode.A)) {
				TechnologyData tech = apdat_.technologyData_[list1_[page_]];
				int cost = GetTechCost(tech);
				if (!apdat_.CheckPoint(cost)) {
					return Push(LT("研究データが不足しています"), 1, cost);
				}
				apdat_.SubPoint(cost);
				tech.level_++;
				apdat_.AddPopupMessage(0, LT("<0>がLv<1>になりました", tech.name_ + "\t" + tech.level_));
				technology_ = tech;
				page_ = 0;
				TYPE_TECH_UPGRADE_Init();
				return list1_.Length > 0 || Pop(1);
			}
			return !apdat_.IsPushSoftLabel(3) || Pop();
		}

		/// <summary>The research data that the technology's next level costs.</summary>
		private static int GetTechCost(TechnologyData tech)
		{
			return (tech.level_ + 1) * TECH_POINTS;
		}

		private void TYPE_TECH_UPGRADE_Draw(Graphics g)
		{
			TechnologyData tech = apdat_.technologyData_[list1_[page_]];
			int[] r = DrawWindow(g, 218, 120, LT("技術の強化"), 8, 24, 0, 8, page_, list1_.Length, 0, 0);
			g.SetColor(30, 30, 30);
			g.DrawString(tech.name_, r[9], r[6] - 18);
			int[] widths = { 80, r[10] - 80 };
			DrawTable(g, r[9], r[6], 2, 2, widths, new int[] { Graphics.GetColorOfRGB(230, 240, 255), -1 });
			g.SetColor(30, 30, 30);
			g.DrawString(LT("レベル"), r[9] + 4, r[6] + 3);
			g.DrawString(tech.level_ + "/" + tech.GetLevelLimit(null), r[9] + 84, r[6] + 3);
			g.DrawString(LT("費用"), r[9] + 4, r[6] + 20);
			g.DrawString(LT("<0>pt", (long)GetTechCost(tech)), r[9] + 84, r[6] + 20);
		}

		// ---- friend bonus slots

		/// <summary>Up and down choose a bonus, left and right a slot; decide puts the bonus in the slot; back keeps the slots and closes.</summary>
		private bool TYPE_FRIENDAUB_EDIT_Update()
		{
			if (list1_.Length > 0) {
				selects_[0] = Turn(selects_[0], list1_.Length, KeyCode.UP, KeyCode.DOWN);
			}
			if (list2_.Length > 0) {
				selects_[1] = Turn(selects_[1], list2_.Length, KeyCode.LEFT, KeyCode.RIGHT);
				if (canvas_.CheckKeyPulse(KeyCode.A) && list1_.Length > 0) {
					list2_[selects_[1]] = list1_[selects_[0]];
				}
			}
			if (apdat_.IsPushSoftLabel(3)) {
				for (int j = 0; j < list2_.Length; j++) {
					apdat_.save_.ints[0x65 + j] = list2_[j];
				}
				return Pop();
			}
			return true;
		}

		// ---- paged viewers: parts info, evolution

		/// <summary>Left and right turn the page; on parts info the second button throws the part away (asked first).</summary>
		private bool PagerUpdate()
		{
			frame_++;
			if (dialog_ != null) {
				SubForm d = dialog_;
				dialog_ = null;
				if (d.result_ == 0) {
					Parts part = (Parts)ary1_.ElementAt(page_);
					store_.stock_.RemoveAll(p => p != null && p.Get<Parts>() == part);
					ary1_.RemoveElementAt(page_);
					page_ = main.AppData.ClampMax(page_, ary1_.Size() - 1);
					if (ary1_.Size() == 0) {
						return Pop();
					}
				}
			}
			page_ = Turn(page_, ary1_.Size(), KeyCode.LEFT, KeyCode.RIGHT);
			if (type_ == TYPE_PARTS_INFO && canvas_.CheckKeyPulse(KeyCode.E)) {
				Parts part = (Parts)ary1_.ElementAt(page_);
				if (part.lock_) {
					return Push(LT("ロックされています"));
				}
				return Push(LT("<0>を捨てます", part.GetName()), LT(BUTTONSTR_HAI_IIE));
			}
			return !apdat_.IsPushSoftLabel(3) || Pop();
		}


		private void AddShineRopeEffect(int x, int y, int height, bool a)
		{
			if (loopCounter_ % 20 == 0) {
				ropeShines_.Add(new int[] { 1, 0, x, y + main.Util.Random(height), 0 });
			}
		}

		// ---- buildings

		private bool DrawBuildInfo(Graphics g)
		{
			List<string> lines = new List<string>();
			string title;
			if (building_ == null) {
				title = LT("建設");
				lines.Add("< " + chipModel_.name_ + " " + (page_ + 1) + "/" + list1_.Length + " >");
				lines.Add(chipModel_.explain_);
				lines.Add(LT("建設時間 <0>分", chipModel_.GetBuildTime() / 60000));
			} else {
				title = building_.GetName() + " Lv" + building_.level_;
				if (building_.IsConstructing()) {
					lines.Add(LT("建設中 残り<0>分", (building_.model_.GetBuildTime() - building_.progressConstructTime_) / 60000));
				} else if (building_.isUpgrade_) {
					lines.Add(LT("アップグレード中 残り<0>分", (building_.GetUpgradeTime(-1) - building_.progressUpgradeTime_) / 60000));
				} else if (building_.laboTask_.type_ != -1) {
					lines.Add(LT("教育中 残り<0>分", building_.laboTask_.GetRemainingTime() / 60000));
				} else {
					lines.Add(LT("アップグレード費用") + " " + YEN(building_.GetUpgradeCost(-1)));
				}
				if (building_.car_ != null) {
					lines.Add(LT("駐車中") + " " + building_.car_.name_);
				}
				if (GetBuildingChoices() != null) {
					DrawRows(g, title, lines[0], GetBuildingChoices(), lines.GetRange(1, lines.Count - 1));
					return true;
				}
			}
			DrawLines(g, title, lines);
			return true;
		}

		/// <summary>The two actions that select_ chooses between on the shop's and the parking building's screen, as the model's explain text names them; null for other buildings.</summary>
		private List<string> GetBuildingChoices()
		{
			int id = building_ == null ? -1 : building_.model_.id_;
			return id == 249 || id == 254 ? new List<string>(building_.model_.explain_.Split('、')) : null;
		}

		/// <summary>
		/// The pickers a building's action opens. Mechanic training: decide puts a mechanic in
		/// its slot or takes them out, the last row starts with those chosen. Sponsors: decide
		/// gives the office the sponsor. Parking: decide parks the car.
		/// </summary>
		private bool BuildingChoiceUpdate()
		{
			ScrollControl(list1_.Length + (type_ == TYPE_MEC_TRAINING_MEMBER ? 1 : 0), list1_.Length + 1);
			if (canvas_.CheckKeyPulse(KeyCode.A)) {
				if (type_ == 27) {
					building_.sponsor_ = list1_[select_];
					return Pop(select_);
				} else if (type_ == TYPE_PARKING_SELECT) {
					building_.car_ = apdat_.garage_[list1_[select_]];
					return Pop(1);
				} else if (select_ < list1_.Length) {
					list2_[select_] = list2_[select_] == -1 ? list1_[select_] : -1;
				} else if (GetTrainingCost() > 0) {
					return Pop(0);
				}
			}
			return !apdat_.IsPushSoftLabel(3) || Pop();
		}

		/// <summary>What training the mechanics in the slots costs.</summary>
		private long GetTrainingCost()
		{
			return building_.GetTrainingCost() * System.Array.FindAll(list2_, m => m != -1).Length;
		}

		/// <summary>Starts building model on a free cell of the grounds for its price and one of its stock; the screen then shows the new building.</summary>
		private void DecideBuild(ChipModel model)
		{
			Building building = new Building(model);
			if (model.stock_ <= 0) {
				Push(LT("<0>の在庫がありません", model.name_));
			} else if (!apdat_.CheckMoney(model.price_)) {
				Push(LT("お金が足りません"), 0, model.price_);
			} else if (!apdat_.mapFactory_.Place(building)) {
				Push(LT("空いている土地がありません"));
			} else {
				apdat_.SubMoney(model.price_, true);
				model.stock_--;
				building_ = building;
				apdat_.AddPopupMessage(0, LT("<0>の建設を開始", model.name_));
			}
		}

		private void LaboTaskFinish(Building b)
		{
			b.laboTask_.Finish();
		}

		/// <summary>The research data that switching on every idle power-up lab costs.</summary>
		private int GetAllPowerLaboCost()
		{
			int cost = 0;
			foreach (object o in apdat_.mapFactory_.buildings_) {
				Building b = o as Building;
				if (b != null && b.IsPowerUpLabo() && !b.isToggle_ && !b.IsConstructing() && !b.isUpgrade_) {
					cost += b.GetPowerUpLaboCost();
				}
			}
			return cost;
		}

		// ---- entries and equipment

		/// <summary>The first team's car and driver, else the first car ready in the garage and nobody.</summary>
		private void GetDefaultCarDriver(out Car car, out Character chara)
		{
			foreach (Group g in apdat_.groups_) {
				if (g.car_ != null) {
					car = g.car_;
					chara = g.GetDriver();
					return;
				}
			}
			car = apdat_.garage_.Find(c => c.state_ == 0);
			chara = null;
		}

		/// <summary>
		/// The parts that fit slot arg1_ of car_ (the garage's first car if none was given): the
		/// store's parts of the slot's kind, the one fitted now, and those on other cars marked
		/// fitted (opt_ {0}); the first row (null) empties the slot.
		/// </summary>
		private void TYPE_EQUIP_PARTS_Init()
		{
			car_ = car_ ?? apdat_.garage_[0];
			parts_ = car_.parts_[arg1_];
			ary1_ = new java.util.Vector();
			ary1_.Add(null);
			if (parts_ != null) {
				ary1_.Add(new DataPack(parts_));
			}
			foreach (DataPack p in store_.stock_) {
				if (p != null && p.type_ == DataPack.TYPE_PARTS && p.Get<Parts>().GetData().type_ == arg1_) {
					ary1_.Add(new DataPack(p.Get<Parts>()));
				}
			}
			foreach (Car c in apdat_.garage_) {
				if (c != car_ && c.parts_[arg1_] != null) {
					DataPack p = new DataPack(c.parts_[arg1_]);
					p.opt_ = new int[] { 0 };
					ary1_.Add(p);
				}
			}
		}

		/// <summary>The model decided opens in the building screen, which tells of it and builds it.</summary>
		private bool TYPE_BUILD_Update()
		{
			ScrollControl(list1_.Length, list1_.Length);
			if (canvas_.CheckKeyPulse(KeyCode.A)) {
				SubForm f = new SubForm(TYPE_BUILD_INFO);
				f.page_ = select_;
				return Push(f);
			}
			return !apdat_.IsPushSoftLabel(3) || Pop();
		}

		/// <summary>The race decided becomes the race programme (save slot 22), which the game screen shows to start it from.</summary>
		private bool TYPE_ENTRY_LIST_Update()
		{
			ScrollControl(list1_.Length, list1_.Length);
			if (canvas_.CheckKeyPulse(KeyCode.A)) {
				apdat_.save_.ints[22] = list1_[select_];
				apdat_.frmGame_.ProgramMode();
				return Pop();
			}
			return !apdat_.IsPushSoftLabel(3) || Pop();
		}

		/// <summary>Each race with the circuit of its next round.</summary>
		private void TYPE_ENTRY_LIST_Draw(Graphics g)
		{
			DrawChoices(g, LT("レース"), System.Array.ConvertAll(list1_, e => apdat_.entryData_[e].name_ + " " + apdat_.entryData_[e].GetCircuit(-1).name_));
		}

		private void TYPE_EQUIP_PARTS_Draw(Graphics g)
		{
			DrawChoices(g, car_.name_, ary1_.ConvertAll(o => o is DataPack p ? p.GetName() + (p.Get<Parts>() == parts_ ? " " + LT("装備中") : p.opt_ != null ? " " + LT("装着済") : "") : LT("外す")));
		}

		/// <summary>A titled window of rows to choose from: select_'s row is highlighted, a tap selects a row.</summary>
		private void DrawChoices(Graphics g, string title, IList<string> rows)
		{
			int[] r = DrawWindow(g, 218, 40 + rows.Count * 18, title, 8, 0, 0, 8);
			for (int i = 0; i < rows.Count; i++) {
				int y = r[6] + 4 + i * 18;
				g.SetColor(i == select_ ? main.AppData.COLOR_SELECT_TEXT : Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(rows[i], r[9], y);
				global::surface.GameView.AddTouch(g, 11, r[9], y - 1, r[10], 16, VALUE_SELECT | i);
			}
		}
	}
}
