using System.Collections.Generic;
using bririlin.unity.ui;

namespace form
{
	/// <summary>The game's sub screens, menus and dialogs (form id 5), one partial part per group of screens.</summary>
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		// The screen types that type_ holds; SubForm.Message.cs and SubForm.Menu.cs declare those of their own screens.
		public const int TYPE_MAIN_MENU = 3;
		public const int TYPE_NEW_ENTRY = 19;
		public const int TYPE_TALENT_MENU = 40;
		public const int TYPE_TRAINING = 46;
		public const int TYPE_LEVELUP = 50;
		public const int TYPE_GARAGE = 52;
		public const int TYPE_STORE = 86;
		public const int TYPE_BUILD = 90;
		public const int TYPE_CAR_SHOP = 92;
		public const int TYPE_ITEM_SHOP = 93;
		public const int TYPE_TREASURE_SHOP = 94;
		public const int TYPE_BUILD_INFO = 110;
		public const int TYPE_PARTS_INFO = 120;
		public const int TYPE_LICENSE_ACQUIRE = 148;
		public const int TYPE_RECEIVED_MARKET = 163;
		public const int TYPE_CHINDON = 167;
		public const int TYPE_EVOLUTION_WINDOW = 180;
		public const int TYPE_DEVELOPED_MACHINE = 201;
		public const int TYPE_MARKET_RIREKI = 202;
		public const int TYPE_KIYAKU = 203;
		public const int TYPE_BUY_BILLING_ITEM = 204;
		public const int TYPE_BILLING_ERR = 205;
		public const int TYPE_MARKET_NOTES = 206;
		public const int TYPE_BOX_OPEN = 207;
		public const int TYPE_FRIENDAUB_EDIT = 208;
		public const int TYPE_FRIENDAUB_GET = 209;
		public const int TYPE_USE_CHARA_TOOL = 210;
		public const int TYPE_TECH_UPGRADE = 211;
		public const int TYPE_USE_TOOL_CHARA = 212;
		public const int TYPE_USE_TOOL = 213;
		public const int TYPE_LVUP_RACE_LIST = 214;
		public const int TYPE_LOTTERY = 215;
		public const int TYPE_CAREER_CHANGE = 216;
		public const int TYPE_BUILD_UPGRADE = 217;
		public const int TYPE_MEC_TRAINING_MEMBER = 218;
		public const int TYPE_PARKING_SELECT = 219;
		public const int TYPE_COMPOSE_MATERIAL = 220;
		public const int TYPE_EVOLUTION_SELECT = 221;
		public const int TYPE_HEAD_SELECT = 222;
		public const int TYPE_EQUIP_PARTS = 223;
		public const int TYPE_ENTRY_LIST = 224;
		public const int TYPE_MEMBERLIST = 225;
		public const int TYPE_WAIT = 229;
		public const int TYPE_NEWS = 230;
		public const int TYPE_RACE_MENU = 231;
		public const int DLGID_SPEEDUP = 1;
		public const string BUTTONSTR_HAI_IIE = "はい\tいいえ";

		public static int RevisePreliminaryTimeBase_;
		public static int RevisePreliminaryTimeRatio_;

		public int type_;
		public int humanCharaIndex_;
		public int wait_;
		public int value1_;
		public int value2_;
		public int value3_;
		public int value4_;
		public int arg1_;
		public int x_;
		public int y_;
		public int page_;
		public int frame_;
		public int frame2_;
		public int mode_;
		public int scrollValue_;
		public int scrollMax_;
		public int select2_;
		public int[] selects_;
		public int[] list1_;
		public int[] list2_;
		public int[] list3_;
		public int[] list5_;
		public float[] flist1_;
		public java.util.Vector ary1_;
		public string[] selectButtons_;
		public int[] dialogExtension_;
		public bool switch1_;
		public bool ltCheck_;
		public int jingle_;
		public int thState_;
		public int movieWait_;
		public int[] eventIds_;
		public ResourceManager[] resEvents_;
		public List<int[]> ropeShines_ = new List<int[]>();
		public int[][] groupAssignCounts_;
		public Image[][] imgCircuits_;
		public TextLayout textLay_;
		public game.DataPack data_;
		public game.Car car_;
		public game.Parts parts_;
		public data.Character chara_;
		public data.ItemData itemData_;
		public data.CircuitData circuit_;
		public data.EntryData entry_;
		public data.LicenseData license_;
		public data.TechnologyData technology_;
		public data.ChipModel chipModel_;
		public system.billing.ui.ApplyTask applyTask_;

		/// <summary>The screen this one waits on; its answer is in its result_ once it closes.</summary>
		public SubForm dialog_;
		/// <summary>The answer handed to the screen below: -1 until one is given.</summary>
		public int result_ = -1;
		public int dialogId_;

		public SubForm() : this(TYPE_TALK)
		{
		}

		public SubForm(int type) : base(5)
		{
			type_ = type;
		}

		/// <summary>A menu opened beside its parent's row.</summary>
		public SubForm(int type, int x, int y) : this(type)
		{
			x_ = x;
			y_ = y;
		}

		/// <summary>
		/// The treasure shop's store check: the store's list, its purchases queued and run, as the
		/// service does at the start; one that has not arrived is delivered.
		/// </summary>
		public void Run()
		{
			system.billing.MyBilling billing = system.billing.MyBilling.GetInstance();
			billing.UpdateBillingItems(false);
			billing.ConnectRegistMarketPurchase();
			billing.RegistApplyTask(true);
			billing.UpdateApplyTask(true);
			thState_ = 2;
		}

		/// <summary>A dialog with tab-separated buttons; the answer is the button's index.</summary>
		public static SubForm MakeDialog(string text, string buttons)
		{
			SubForm f = MakeDialog(text);
			f.selectButtons_ = buttons.Split('\t');
			return f;
		}

		public static SubForm MakeDialog(string text, string buttons, int select)
		{
			SubForm f = MakeDialog(text, buttons);
			f.select_ = select;
			return f;
		}

		/// <summary>The "not enough" notice: kind 0 money, 1 research data, 2 medals, amount the price.</summary>
		public static SubForm MakeDialog(string text, int kind, int amount)
		{
			if (text.Length == 0) {
				string[] names = { "お金", "研究データ", "メダル" };
				text = LT("<0>が足りません", names[kind]);
			}
			string[] units = { YEN(amount), LT("<0>pt", (long)amount), LT("<0>枚", (long)amount) };
			return MakeDialog(text + "\n" + LT("必要: <0>", units[kind]));
		}

		/// <summary>A screen that stays for frames frames and then closes by itself.</summary>
		public static SubForm MakeWait(int frames)
		{
			SubForm f = new SubForm(TYPE_WAIT);
			f.wait_ = frames;
			return f;
		}

		/// <summary>The news numbered index (AppData.newsTexts_), told by its speaker.</summary>
		public static SubForm MakeNews(int index, string p2)
		{
			SubForm f = MakeTalkForm(0, LT(main.AppData.GetInstance().newsTexts_[index]), p2);
			f.type_ = TYPE_NEWS;
			return f;
		}

		/// <summary>Opens a message dialog over this screen.</summary>
		public bool Push(string text)
		{
			return Push(MakeDialog(text));
		}

		public bool Push(string text, int kind, long amount)
		{
			return Push(MakeDialog(text, kind, (int)amount));
		}

		/// <summary>Opens a yes/no dialog over this screen and waits on it in dialog_.</summary>
		public bool Push(string text, string buttons)
		{
			dialog_ = MakeDialog(text, buttons);
			return Push(dialog_);
		}

		/// <summary>Closes this screen with the answer result.</summary>
		public bool Pop(int result)
		{
			result_ = result;
			return Pop();
		}

		/// <summary>Whether this screen takes input now: it is on top.</summary>
		public bool Active()
		{
			return apdat_.IsTopForm(this);
		}

		/// <summary>A tapped row becomes the selection (the tap then counts as decide), a tapped tab the tab box's choice.</summary>
		public override void SetTouchValue(int type, int value)
		{
			if (type == VALUE_SELECT) {
				select_ = value;
			} else if (type == game.ui.SwipeBox.VALUE_TAB && swipeBox_ != null) {
				swipeBox_.Decide(value);
			} else {
				base.SetTouchValue(type, value);
			}
		}

		/// <summary>Moves select_ over count rows with up and down, keeping visible rows in view.</summary>
		public void ScrollControl(int count, int visible)
		{
			if (count <= 0) {
				return;
			}
			select_ = Turn(select_, count, KeyCode.UP, KeyCode.DOWN);
			ScrollUpdate(count, visible);
		}

		/// <summary>value, one of count, turned round by one back or on while the key back or next is held.</summary>
		private int Turn(int value, int count, int back, int next)
		{
			if (canvas_.CheckKeyRepeat(back)) {
				return (value - 1 + count) % count;
			}
			return canvas_.CheckKeyRepeat(next) ? (value + 1) % count : value;
		}

		/// <summary>Keeps select_ inside count rows and scrollValue_ so that select_ is visible.</summary>
		public void ScrollUpdate(int count, int visible)
		{
			select_ = main.AppData.ClampMin(main.AppData.ClampMax(select_, count - 1), 0);
			if (select_ < scrollValue_) {
				scrollValue_ = select_;
			} else if (select_ >= scrollValue_ + visible) {
				scrollValue_ = select_ - visible + 1;
			}
			scrollValue_ = main.AppData.ClampMin(main.AppData.ClampMax(scrollValue_, count - visible), 0);
		}

		/// <summary>
		/// One frame of a menu of list1_'s rows (menu item ids; list2_[i] 0 marks a row disabled):
		/// null until a row is decided, then {item id, enabled flag}. Back closes the menu.
		/// </summary>
		public int[] FrameMenu()
		{
			ScrollControl(list1_.Length, list1_.Length);
			if (canvas_.CheckKeyPulse(KeyCode.A) && select_ < list1_.Length) {
				return new int[] { list1_[select_], list2_ == null ? 1 : list2_[select_] };
			}
			if (apdat_.IsPushSoftLabel(3)) {
				Pop();
			}
			return null;
		}

		public override bool Init()
		{
			SetSoftLabel(main.AppData.softLabels_[0], main.AppData.softLabels_[3], "", "");
			switch (type_) {
			case TYPE_WAIT:
			case TYPE_KIYAKU:
				SetSoftLabel("", "", "", "");
				break;
			case TYPE_BUILD_INFO:
				// A building's screen also moves it (移設).
				if (building_ != null) {
					SetSoftLabel(null, null, main.AppData.softLabels_[36], null);
				}
				break;
			}
			return InitMenu() && InitScreen();
		}

		public override bool Update()
		{
			switch (type_) {
			case TYPE_DIALOG:
				return selectButtons_ == null ? MessageUpdate() : TYPE_DIALOG_Update();
			case TYPE_TALK:
			case TYPE_NEWS:
				return MessageUpdate();
			case TYPE_WAIT:
				return --wait_ > 0 || Pop();
			}
			return UpdateMenu();
		}

		public override void Draw(Graphics g)
		{
			switch (type_) {
			case TYPE_TALK:
			case TYPE_DIALOG:
			case TYPE_NEWS:
				MessageDraw(g);
				return;
			case TYPE_WAIT:
				return;
			}
			if (!DrawScreen(g) && !DrawMenu(g)) {
				PlainDraw(g);
			}
		}

		/// <summary>A screen with no code of its own: its window, closed by back.</summary>
		private bool PlainUpdate()
		{
			frame_++;
			if (apdat_.IsPushSoftLabel(3)) {
				return Pop();
			}
			return true;
		}

		private void PlainDraw(Graphics g)
		{
			DrawWindow(g, 218, 120, string.Empty, 8, 0, 0, 4);
		}
	}
}
