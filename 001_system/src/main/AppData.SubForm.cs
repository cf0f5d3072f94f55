using System.Collections.Generic;
using bririlin.unity.ui;
using data;
using game;
using game.paint;

namespace main
{
	/// <summary>What the sub screens ask of the game: stocks of fuel, nitro and grain and their medal prices, the lists they offer, and their drawing.</summary>
	public partial class AppData
	{
		/// <summary>Pose rows {pose, frame offset}: 0 stand, 1 walk, 2 cheer, 3 work, 4 down.</summary>
		public static readonly int[][] BODY_PARAMS = { new int[] { 0, 0 }, new int[] { 1, 2 }, new int[] { 2, 4 }, new int[] { 3, 4 }, new int[] { 4, 4 } };

		// Save slots of the stocks the refill items fill; 24 to 26 carry the race entry, crew and car.
		private const int SAVE_FUEL = 23;
		private const int SAVE_NITRO = 154;
		private const int SAVE_GRAIN = 155;
		/// <summary>Save slots of the grounds: the map the team is on and the cells its site is widened by.</summary>
		private const int SAVE_FACTORY = 156;
		private const int SAVE_EXTENTION = 157;
		private const int STOCK_MAX = 200;
		/// <summary>Units of a stock one medal buys.</summary>
		private const int UNITS_PER_MEDAL = 10;
		/// <summary>Money one medal is worth, and research points.</summary>
		private const int MONEY_PER_MEDAL = 10000;
		private const int POINTS_PER_MEDAL = 10;
		private const int CARPENTERS = 1;

		/// <summary>None: no collaboration is running (not 0, which is Funya).</summary>
		public enum Collabos { None = -1, Funya, Gumball }

		/// <summary>The boss shown on reports; none in this game, so reports show the clerk.</summary>
		public object owner_;
		public game.factory.MapFactory mapFactory_ = new game.factory.MapFactory(0, 0);
		public AubBonusData[] aubBonusData_ = LoadTable<AubBonusData>("aub_bonus");
		/// <summary>The orbs (items of category 14): one friend-bonus slot each.</summary>
		public ItemData[] aubItemData_
		{
			get { return System.Array.FindAll(itemData_, i => i != null && i.category_ == 14); }
		}
		private int windowTitle_;

		/// <summary>The items used on a person from the store.</summary>
		public ItemData[] useItemData_
		{
			get { return System.Array.FindAll(itemData_, i => i != null && i.IsUsable()); }
		}

		/// <summary>Lays the open game's grounds out (its map and site from the save) with the buildings given; its people come onto it afresh, as they are asked for.</summary>
		public void LoadFactory(java.util.Vector buildings)
		{
			mapFactory_ = new game.factory.MapFactory(save_.ints[SAVE_FACTORY], save_.ints[SAVE_EXTENTION]);
			mapFactory_.buildings_ = buildings;
			humans_[0] = new java.util.Vector();
		}

		/// <summary>Moves the team to the grounds' map number with its buildings; false when they do not all fit on its site.</summary>
		public bool MoveFactory(int number)
		{
			game.factory.MapFactory to = new game.factory.MapFactory(number, save_.ints[SAVE_EXTENTION]);
			foreach (object o in mapFactory_.buildings_) {
				game.map.MapChip c = (game.map.MapChip)((game.map.Building)o).mapchip_;
				if (!mapFactory_.IsFree((game.map.Building)o, c.xi_, c.yi_, to.size_)) {
					return false;
				}
			}
			save_.ints[SAVE_FACTORY] = number;
			LoadFactory(mapFactory_.buildings_);
			return true;
		}

		/// <summary>Widens the site by n cells a side.</summary>
		public void ExtendFactory(int n)
		{
			save_.ints[SAVE_EXTENTION] += n;
			LoadFactory(mapFactory_.buildings_);
		}

		public static void Vibrator(int ms)
		{
		}

		public void AddMoney(long n)
		{
			save_.lngs[0] += n;
		}

		public int GetFuel() { return save_.ints[SAVE_FUEL]; }
		public int GetFuelMax() { return STOCK_MAX; }
		public int GetNitro() { return save_.ints[SAVE_NITRO]; }
		public int GetNitroMax() { return STOCK_MAX; }
		public int GetGrain() { return save_.ints[SAVE_GRAIN]; }
		public int GetGrainMax() { return STOCK_MAX; }

		public void AddFuel(int n)
		{
			save_.ints[SAVE_FUEL] = ClampMax(GetFuel() + n, GetFuelMax());
		}

		public void AddNitro(int n)
		{
			save_.ints[SAVE_NITRO] = ClampMax(GetNitro() + n, GetNitroMax());
		}

		public void AddGrain(int n)
		{
			save_.ints[SAVE_GRAIN] = ClampMax(GetGrain() + n, GetGrainMax());
		}

		/// <summary>Medals for n units of a stock, at least one for any amount.</summary>
		public int GetMedalOfFuel(int n) { return (n + UNITS_PER_MEDAL - 1) / UNITS_PER_MEDAL; }
		public int GetMedalOfNitro(int n) { return (n + UNITS_PER_MEDAL - 1) / UNITS_PER_MEDAL; }
		public int GetMedalOfGrain(int n) { return (n + UNITS_PER_MEDAL - 1) / UNITS_PER_MEDAL; }
		public int GetMedalOfMoney(int money) { return (money + MONEY_PER_MEDAL - 1) / MONEY_PER_MEDAL; }
		public int GetMedalOfPoint(int points) { return (points + POINTS_PER_MEDAL - 1) / POINTS_PER_MEDAL; }

		/// <summary>Column i of n between x0 and x1 with gap between columns: {left, right}.</summary>
		public int[] GetEvenlyDivisionArea(int x0, int x1, int gap, int i, int n, bool a)
		{
			int w = (x1 - x0 - gap * (n - 1)) / n;
			int left = x0 + (w + gap) * i;
			return new int[] { left, left + w };
		}

		/// <summary>The title style of the next windows: 0 plain, 1 the treasure shop's.</summary>
		public void SetWindowTitle(int style)
		{
			windowTitle_ = style;
		}

		/// <summary>Takes down a tutorial hint once its action is done.</summary>
		public void ClearTouchGuide(int id)
		{
			save_.ints[140 + id / 32] |= 1 << (id % 32);
		}

		/// <summary>The indices of the races in their entry period.</summary>
		public int[] GetNormalEntries()
		{
			List<int> list = new List<int>();
			for (int i = 0; i < entryData_.Length; i++) {
				if (entryData_[i] != null && entryData_[i].type_ == 0 && entryData_[i].CheckEntryPeriod()) {
					list.Add(i);
				}
			}
			return list.ToArray();
		}

		/// <summary>The garage's cars not parked in building except.</summary>
		public List<Car> GetParkingCarList(game.map.Building except)
		{
			List<Car> list = new List<Car>();
			foreach (Car c in garage_) {
				bool parked = false;
				foreach (object o in mapFactory_.buildings_) {
					game.map.Building b = o as game.map.Building;
					parked |= b != null && b != except && b.car_ == c;
				}
				if (!parked) {
					list.Add(c);
				}
			}
			return list;
		}

		public int GetIdleCarpenters()
		{
			int busy = 0;
			foreach (object o in mapFactory_.buildings_) {
				game.map.Building b = o as game.map.Building;
				if (b != null && (b.IsConstructing() || b.isUpgrade_)) {
					busy++;
				}
			}
			return CARPENTERS - busy;
		}

		public void OpenCollaboWeb(Collabos c)
		{
			Canvas.OpenBrowser(c == Collabos.Funya ? "http://funya.example/" : "http://gumball.example/");
		}

		/// <summary>Whether a pack in a list is being worked on by an evolution (a part on a car in the lab).</summary>
		public bool CheckWorkEvolution(DataPack p)
		{
			return false;
		}

		public void DrawWorkEvolutionMark(Graphics g, int x, int y, DataPack p, int a)
		{
			resCom_.DrawSeb(g, x, y, SEB_NEW, 1);
		}

		public void DrawCar(Graphics g, float x, float y, PaintCar car, int a = 0, int b = 0)
		{
			resVehicle_.DrawSeb(g, x, y, car.bodyStyle_, car.direction_);
		}

		public void DrawCar(Graphics g, float x, float y, PaintCar car, PaintChara chara, int a = 0, int b = 0)
		{
			DrawCar(g, x, y, car, a, b);
			if (chara.chara_ != null) {
				resHead_.DrawSeb(g, x, y - 8, chara.chara_.head_);
			}
		}

		public void DrawChipModel(Graphics g, ChipModel model, int x, int y, bool a, int frame, bool b, bool c)
		{
			resGame_.DrawSeb(g, x, y, model.GetSebId(0), frame);
		}

		/// <summary>The options a part is drawn with: {shadow, grade, outline, new mark, lock}.</summary>
		public bool[] GetDrawParts(bool shadow, bool grade, bool outline, bool newMark, bool locked)
		{
			return new bool[] { shadow, grade, outline, newMark, locked };
		}

		public void DrawParts(Graphics g, int x, int y, Parts parts, int size, bool[] options, bool a, bool b)
		{
			DrawParts(g, x, y, parts.GetData(), parts.grade_, size, options, a, b);
		}

		public void DrawParts(Graphics g, int x, int y, PartsData parts, int grade, int size, bool[] options, bool a, bool b, int c = 0)
		{
			resCom_.DrawSeb(g, x, y, SEB_ICON, parts == null ? 0 : parts.type_);
		}

		public void DrawOwner(Graphics g, int x, int y, int body, int frame, object owner)
		{
			resBody_.DrawSeb(g, x, y, body, frame);
		}

		/// <summary>A button box of the purchase history row.</summary>
		public void DrawRirekiBox(Graphics g, int x, int y, int w)
		{
			g.SetColor(windowTitle_ == 1 ? Graphics.GetColorOfRGB(255, 230, 150) : Graphics.GetColorOfRGB(230, 230, 230));
			g.FillRect(x, y, w, 24);
		}
	}
}
