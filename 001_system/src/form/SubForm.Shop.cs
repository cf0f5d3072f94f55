using System.Collections.Generic;
using bririlin.unity.ui;
using data;
using game;
using game.ui;

namespace form
{
	/// <summary>The shops (car 92, item 93, treasure 94, buy-back 95) and the store of what the company holds.</summary>
	public partial class SubForm
	{
		private const int SHOP_ROWS = 8;
		/// <summary>The treasure shop's two buttons press these keys (their touch options in TYPE_CAR_SHOP_Draw).</summary>
		private const int KEY_RIREKI = 67108864;
		private const int KEY_NOT_ARRIVED = 134217728;
		/// <summary>Coin log reason of a treasure shop purchase (MyCoin.LOGTYPENAMES).</summary>
		private const int MEDAL_SHOP = 11;

		public List<DataTable> dataTable_;
		public SwipeBox swipeBox_;

		public Store store_
		{
			get { return apdat_.store_; }
		}

		private void TYPE_CAR_SHOP_Init()
		{
			scrollMax_ = SHOP_ROWS;
			dataTable_ = new List<DataTable>();
			List<string> names = new List<string>();
			if (type_ == 95) {
				List<DataPack> all = store_.GetList();
				AddPage(names, LT("キット"), all.FindAll(p => p.type_ == DataPack.TYPE_CARKIT));
				AddPage(names, LT("パーツ"), all.FindAll(p => p.type_ == DataPack.TYPE_PARTS));
				AddPage(names, LT("アイテム"), all.FindAll(p => p.type_ == DataPack.TYPE_ITEM && GetPrice(p, out _, out _) > 0));
			} else if (type_ == TYPE_CAR_SHOP) {
				List<DataPack> kits = new List<DataPack>();
				foreach (CarData cd in apdat_.carData_) {
					if (cd != null && cd.state_ == 1) {
						kits.Add(new DataPack(new CarKit(new Car(0, apdat_.save_.ints[19], cd.id_))));
					}
				}
				kits.Add(new DataPack(0));
				AddPage(names, LT("キット"), kits);
				List<DataPack> parts = new List<DataPack>();
				foreach (PartsData pd in apdat_.partsData_) {
					if (pd != null && pd.state_ == 1) {
						parts.Add(new DataPack(new Parts(pd, null)));
					}
				}
				parts.Add(new DataPack(0));
				AddPage(names, LT("パーツ"), parts);
			} else {
				// The item shop sells the items of sale shop 0, the treasure shop those of 1.
				List<DataPack> items = new List<DataPack>();
				foreach (ItemData item in apdat_.itemData_) {
					if (item != null && item.saleShop_ == type_ - TYPE_ITEM_SHOP && item.CheckSalesPeriod()) {
						DataPack p = new DataPack(item);
						p.num_ = item.GetStock();
						items.Add(p);
					}
				}
				items.Add(new DataPack(type_ == TYPE_TREASURE_SHOP ? 1 : 0));
				AddPage(names, LT("アイテム"), items);
			}
			swipeBox_ = new SwipeBox(names.ToArray(), 0);
		}

		/// <summary>
		/// A letter format "size,dx,dy" (each may be empty; a sign makes it relative): {font
		/// size or 0 to keep, x offset, y offset}, for Graphics.DrawString.
		/// </summary>
		private static int[] LF(string spec)
		{
			string[] f = spec.Split(',');
			int[] r = new int[3];
			for (int i = 0; i < f.Length && i < r.Length; i++) {
				r[i] = f[i].Trim().Length == 0 ? 0 : int.Parse(f[i].Trim());
			}
			return r;
		}

		private void AddPage(List<string> names, string name, List<DataPack> rows)
		{
			DataTable t = new DataTable(dataTable_.Count);
			t.List.AddRange(rows);
			dataTable_.Add(t);
			names.Add(name);
		}

		private bool TYPE_CAR_SHOP_Update()
		{
			// The store check runs on this screen's thread (Run): 1 while it runs, 2 when it has ended.
			if (thState_ != 0) {
				if (thState_ == 1) {
					return true;
				}
				thState_ = 0;
				return Push(LT("購入の確認が終わりました"));
			}
			if (dialog_ != null) {
				SubForm d = dialog_;
				dialog_ = null;
				if (d.result_ == 0 && d.data_ != null) {
					return type_ == 95 ? Sell(d.data_) : Buy(d.data_);
				}
				// A sale in the buy-back changes the stocks that the item rows show.
				dataTable_.ForEach(t => t.List.FindAll(r => r.type_ == DataPack.TYPE_ITEM).ForEach(r => r.num_ = r.Get<ItemData>().GetStock()));
			}
			if (swipeBox_.GetDecide() != -1) {
				page_ = swipeBox_.GetDecide();
				swipeBox_.CancelDecide();
				scrollValue_ = 0;
				select_ = 0;
			}
			List<DataPack> rows = dataTable_[page_].List;
			ScrollControl(rows.Count, scrollMax_);
			if (canvas_.CheckKeyPulse(KeyCode.A) && select_ < rows.Count) {
				DataPack p = rows[select_];
				if (p.type_ == DataPack.TYPE_INT) {
					dialog_ = new SubForm(p.Get<int>() == 0 ? 95 : TYPE_MARKET_NOTES);
					return Push(dialog_);
				}
				dialog_ = MakeDialog(LT(type_ == 95 ? "<0>を売却します" : "<0>を購入します", p.GetName()), LT(BUTTONSTR_HAI_IIE));
				dialog_.data_ = p;
				return Push(dialog_);
			}
			if (canvas_.CheckKeyPulse(KEY_RIREKI)) {
				return Push(new SubForm(TYPE_MARKET_RIREKI));
			}
			if (canvas_.CheckKeyPulse(KEY_NOT_ARRIVED)) {
				thState_ = 1;
				new java.lang.JThread(this).Start();
				return true;
			}
			if (apdat_.IsPushSoftLabel(3)) {
				return Pop();
			}
			return true;
		}

		/// <summary>Pays the row's price and puts a new one of it in the store, a car in the garage too (refused when it is full); a billing item goes to the app store.</summary>
		private bool Buy(DataPack p)
		{
			ItemData item = p.Get<ItemData>();
			// Sold out as the shop draws it: a limited sale (one with a start date) or a billing item with none left.
			if (item != null && item.saleNum_ <= 0 && (item.saleStartDate_ != -1L || item.productId_ != -1)) {
				return Push(system.BririlinText.LT("売り切れ"));
			}
			if (item != null && item.productId_ != -1) {
				SubForm f = new SubForm(TYPE_BUY_BILLING_ITEM);
				f.itemData_ = item;
				return Push(f);
			}
			if (store_.GetTotal() >= store_.GetMax()) {
				return Push(LT("持ち物がいっぱいです"));
			}
			if (p.type_ == DataPack.TYPE_CARKIT && apdat_.garage_.Count >= apdat_.GetCarMax()) {
				return Push(LT("ガレージがいっぱいです"));
			}
			int points, medals;
			long money = GetPrice(p, out points, out medals);
			if (medals > 0) {
				if (!apdat_.CheckMedal(medals)) {
					return Push(string.Empty, 2, medals);
				}
				apdat_.SubMedal(medals, MEDAL_SHOP, 4, new int[0]);
			} else {
				if (!apdat_.CheckMoney(money)) {
					return Push(LT("お金が足りません"), 0, money);
				}
				apdat_.SubMoney(money, true);
			}
			if (item != null) {
				store_.Add(item, 1);
				p.num_ = item.GetStock();
				if (item.saleStartDate_ != -1L) {
					item.saleNum_--;
				}
			} else if (p.type_ == DataPack.TYPE_PARTS) {
				store_.Add(new Parts(p.Get<Parts>().GetData(), null), true);
			} else {
				Car car = apdat_.CreateCar(p.Get<CarKit>().GetCar().GetData().id_);
				apdat_.garage_.Add(car);
				store_.Add(new CarKit(car));
			}
			apdat_.AddPopupMessage(0, LT("<0>を購入しました", p.GetName()));
			return true;
		}

		/// <summary>Takes the row out of the store for its buy-back price.</summary>
		private bool Sell(DataPack p)
		{
			if ((p.type_ == DataPack.TYPE_PARTS && p.Get<Parts>().lock_) || (p.type_ == DataPack.TYPE_CARKIT && p.Get<CarKit>().lock_)) {
				return Push(LT("ロックされています"));
			}
			int points, medals;
			long money = GetPrice(p, out points, out medals);
			if (money <= 0) {
				return Push(LT("これは売却できません"));
			}
			apdat_.AddMoney(money);
			ItemData item = p.Get<ItemData>();
			if (item != null) {
				item.SubStock(1);
				p.num_ = item.GetStock();
			}
			if (item == null || item.GetStock() <= 0) {
				store_.stock_.Remove(p);
				dataTable_[page_].List.Remove(p);
			}
			apdat_.AddPopupMessage(0, LT("<0>を売却しました", p.GetName()));
			return true;
		}

		/// <summary>
		/// A row's price in money; points gets its price in research data and medals its price in
		/// medals (the treasure shop's items). The buy-back pays half the money price.
		/// </summary>
		private long GetPrice(DataPack p, out int points, out int medals)
		{
			points = 0;
			medals = 0;
			long money = 0;
			if (p.type_ == DataPack.TYPE_ITEM) {
				ItemData item = p.Get<ItemData>();
				if (item.saleShop_ == TYPE_TREASURE_SHOP - TYPE_ITEM_SHOP) {
					medals = item.price_;
				} else {
					money = item.price_;
				}
			} else if (p.type_ == DataPack.TYPE_PARTS) {
				money = p.Get<Parts>().GetData().price_;
			} else if (p.type_ == DataPack.TYPE_CARKIT) {
				money = p.Get<CarKit>().GetCar().GetData().price_;
			}
			if (type_ == 95) {
				medals = 0;
				money /= 2;
			}
			return money;
		}

		private void DrawItemInfo(Graphics g, int x, int y, int w, ItemData item)
		{
			g.SetColor(60, 100, 200);
			g.DrawString(LT("所持"), x, y);
			g.SetColor(30, 30, 30);
			g.DrawString(item.GetNumText(item.GetStock()), x + w, y, Graphics.RIGHT);
		}

		private void DrawPartsInfo(Graphics g, int x, int y, int w, Parts p, object a, bool b, int n)
		{
			g.SetColor(60, 100, 200);
			g.DrawString(p.GetPartsType().name_, x, y);
			g.SetColor(30, 30, 30);
			int[][] perf = p.GetData().performance_;
			for (int i = 0; i < perf.Length; i++) {
				g.DrawString(CarData.SPECKNAMES[perf[i][0]] + "+" + p.GetPerformance(perf[i][0]), x + w - 70 * (perf.Length - i), y);
			}
		}

		private void DrawCarKitInfo(Graphics g, int x, int y, int w, CarKit kit, int n)
		{
			CarData cd = kit.GetCar().GetData();
			g.SetColor(30, 30, 30);
			for (int i = 1; i <= 3; i++) {
				g.DrawString(CarData.SPECKNAMES[i] + " " + cd.speck_[i], x + (i - 1) * w / 3, y);
			}
		}

		/// <summary>A button that presses key when touched.</summary>
		private void DrawKeyButton(Graphics g, string label, int x, int y, int key)
		{
			apdat_.DrawRirekiBox(g, x, y, 40);
			g.SetColor(30, 30, 30);
			g.DrawString(label, x + 20, y + 6, Graphics.HCENTER);
			global::surface.GameView.AddTouch(g, 2, x, y, 40, 24, 0, bririlin.unity.surface.TouchOption.Create().Keys(key));
		}

		/// <summary>Tab arrows at the window's sides: they turn the page (touch ids 24 and 25 press left and right).</summary>
		private void DrawSwipeScroll(Graphics g, int[] r, SwipeBox box)
		{
			g.SetColor(60, 100, 200);
			g.DrawString("<", r[3] + 2, r[6] - 14);
			g.DrawString(">", r[1] - 2, r[6] - 14, Graphics.RIGHT);
			global::surface.GameView.AddTouch(g, 24, r[3], r[6] - 16, 16, 16);
			global::surface.GameView.AddTouch(g, 25, r[1] - 16, r[6] - 16, 16, 16);
		}

		/// <summary>The scroll bar of a list of count rows showing visible, at the window's right.</summary>
		private void DrawScroll(Graphics g, int[] r, int count, int visible, int a, int value)
		{
			if (count <= visible) {
				return;
			}
			int h = r[8] - r[6];
			g.SetColor(200, 200, 200);
			g.FillRect(r[1] - 4, r[6] + h * scrollValue_ / count, 2, h * visible / count);
		}

		/// <summary>Rebuilds the store's pages: 0 everything, 1 items, 2 parts, 3 kits.</summary>
		private void ResetStoreWindow()
		{
			dataTable_ = new List<DataTable>();
			List<string> names = new List<string>();
			List<DataPack> all = store_.GetList();
			AddPage(names, LT("全て"), all);
			AddPage(names, LT("アイテム"), all.FindAll(p => p.type_ == DataPack.TYPE_ITEM));
			AddPage(names, LT("パーツ"), all.FindAll(p => p.type_ == DataPack.TYPE_PARTS));
			AddPage(names, LT("キット"), all.FindAll(p => p.type_ == DataPack.TYPE_CARKIT));
			swipeBox_ = new SwipeBox(names.ToArray(), page_);
		}

		private void TYPE_STORE_Init()
		{
			page_ = arg1_;
			ResetStoreWindow();
		}

		private void TYPE_STORE_Draw(Graphics g)
		{
			int[] c = DrawWindow(g, 218, 217, type_ == TYPE_STORE ? LT("倉庫") : LT("進化させる物"), 8, 32, 21, 4);
			swipeBox_.Draw(g, c[3], c[0], c[4], c[6] - c[0], null);
			DrawSwipeScroll(g, c, swipeBox_);
			List<DataPack> rows = dataTable_[page_].List;
			DrawScroll(g, c, rows.Count, 6, 0, VALUE_SELECT);
			int y = c[6] + 8;
			for (int i = scrollValue_; i < scrollValue_ + 6 && i < rows.Count; i++) {
				DataPack p = rows[i];
				if (select_ == i) {
					g.SetColor(main.AppData.COLOR_SELECT_BG);
					g.FillRect(c[9] + 19, y - 1, c[7] - c[9] - 18, 14);
				}
				apdat_.DrawIcon(g, c[9], y - 2, p, 0);
				g.SetColor(select_ == i ? main.AppData.COLOR_SELECT_TEXT : Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(p.GetName(), c[9] + 20, y);
				if (p.type_ == DataPack.TYPE_ITEM) {
					g.DrawString(p.Get<ItemData>().GetNumText(p.num_), c[7], y, Graphics.RIGHT);
				}
				global::surface.GameView.AddTouch(g, 11, c[9] + 19, y - 1, c[7] - c[9] - 18, 14, VALUE_SELECT | i);
				y += 20;
			}
			if (rows.Count == 0) {
				g.SetColor(60, 100, 200);
				g.DrawString(LT("何も持っていません"), 120, c[6] + 8, Graphics.HCENTER);
			} else if (select_ < rows.Count && rows[select_].type_ == DataPack.TYPE_ITEM) {
				DrawItemInfo(g, c[9] + 5, c[8] - 15, c[10] - 10, rows[select_].Get<ItemData>());
				DrawKeyButton(g, LT("使用"), c[7] - 40, c[8] + 2, KeyCode.E);
			}
		}
	}
}
