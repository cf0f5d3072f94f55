using System;
using System.Collections.Generic;
using System.Linq;
using bririlin.unity.ui;
using data;
using game;
using game.map;

namespace main
{
	/// <summary>
	/// What the debug menu reaches beside the other parts: the texts it checks (talks, news, event
	/// messages), the grand prix ladder, the people and gifts of the grounds, the rank, and the
	/// tables its previews draw from.
	/// </summary>
	public partial class AppData
	{
		public static readonly string[] ROADNAMES = { "舗装", "ダート", "草地", "砂地" };
		/// <summary>The unit step of each of the eight directions (0 right, counter-clockwise).</summary>
		public static readonly int[][] ROTATE8VECTOR = {
			new int[] { 1, 0 }, new int[] { 1, -1 }, new int[] { 0, -1 }, new int[] { -1, -1 },
			new int[] { -1, 0 }, new int[] { -1, 1 }, new int[] { 0, 1 }, new int[] { 1, 1 },
		};
		/// <summary>The edge a terrain piece blocks: {x1, y1, x2, y2} from the chip's origin; null: none.</summary>
		public static readonly int[][] TERRAIN_COLLISION = { null, new int[] { 0, 0, MapChip.WIDTH, 0 }, new int[] { 0, 0, 0, MapChip.HEIGHT } };
		/// <summary>Talk scripts ("speaker&amp;words", &lt;0&gt;... filled) by id.</summary>
		public static string[] talks_ = LoadTexts("talk");

		public string[] newsTexts_ = LoadTexts("news");
		/// <summary>Event scripts ("speaker&amp;words") by id.</summary>
		public string[] eventMsgs_ = LoadTexts("event_msg");
		/// <summary>People whose resources are to be made with the next UpdateResource.</summary>
		public java.util.Vector updateResourceHumans_ = new java.util.Vector();
		/// <summary>Gifts the grounds' visitors leave: {character id, pack}.</summary>
		public List<object[]> audienceGifts_ = new List<object[]>();
		/// <summary>The features a part can have, by feature number.</summary>
		public string[] partsFeatureData_ = { "軽量", "高剛性", "高耐久" };
		private int[][][] mapInfo;
		/// <summary>The part of a circuit's image each stage shows, by [course][stage]: {stage, x, y, width, height}; a stage's chart is shown whole.</summary>
		public int[][][] mapInfo_
		{
			get {
				if (mapInfo == null) {
					mapInfo = new int[1 + circuitData_.Max(c => c == null ? 0 : c.course_)][][];
					foreach (CircuitData c in circuitData_) {
						if (c == null) {
							continue;
						}
						int[][] stages = mapInfo[c.course_] ?? new int[0][];
						Array.Resize(ref stages, Math.Max(stages.Length, c.stage_ + 1));
						Image chart = c.GetChart(false);
						stages[c.stage_] = new int[] { c.stage_, 0, 0, chart.GetWidth(), chart.GetHeight() };
						mapInfo[c.course_] = stages;
					}
				}
				return mapInfo;
			}
		}
		public ResourceManager[][] resChip_;

		/// <summary>The rows of a text table (res/data/name.tsv) by id; rows it lacks are empty.</summary>
		private static string[] LoadTexts(string name)
		{
			return Array.ConvertAll(LoadTable<TableData>(name), r => r == null ? "" : r.name_);
		}

		/// <summary>The grand prix of the main ladder (entries of type 1).</summary>
		public EntryData[] mainGrandprix_
		{
			get { return Array.FindAll(entryData_, e => e != null && e.type_ == 1); }
		}

		/// <summary>Once every main grand prix is won (state 4), the master grand prix (entry 9) opens.</summary>
		public void UpdatePromoGrandprix()
		{
			if (Array.TrueForAll(mainGrandprix_, e => e.state_ == 4 || e.id_ == 9) && entryData_[9].state_ == 0) {
				entryData_[9].ChangeState(1);
			}
		}

		/// <summary>Opens the limited lotteries whose period has come and closes those past it.</summary>
		public void UpdateLimitedLottery()
		{
			foreach (LimitedLotteryData lot in limitedLotData_) {
				if (lot != null && lot.startDay_ != -1) {
					lot.ChangeState(lot.startDate_ <= GetTimeMillis() && GetTimeMillis() < lot.lastDate_ ? 1 : 0);
				}
			}
		}

		/// <summary>The garage's room: one car for each crew and two more.</summary>
		public int GetCarMax()
		{
			return groups_.Length + 2;
		}

		/// <summary>A new car of the model for the team (the debug menu's and the car shop's), usable and whole, named after the model, the team's first drive and its count.</summary>
		public Car CreateCar(int id)
		{
			CarData carData = carData_[id];
			// devcnt_ numbers the generated name. ints[19] supplies the new car's
			// id and is advanced afterwards.
			carData.devcnt_++;
			Car car = new Car(0, save_.ints[19], id, 0);
			car.color_ = teamData_[0].color_;
			// Copies all 28 spec slots from the car data; durability then starts
			// at spec 0.
			for (int i = 0; i < 28; i++) {
				car.speck_[i] = carData.GetSpeck(i, null, false, true);
			}
			car.durability_ = car.GetSpeck(0);
			if (form.MyFormBase.Jp()) {
				car.name_ = carData.omitName_ + driveData_[0].name_ + carData.devcnt_;
			} else {
				car.name_ = carData.omitName_ + " " + driveData_[0].name_ + carData.devcnt_;
			}
			car.ChangeState(0);
			// Wraps to 0 after int.MaxValue - 1, because (int.MaxValue - 1 + 1) %
			// int.MaxValue is 0.
			save_.ints[19] = (save_.ints[19] + 1) % int.MaxValue;
			return car;
		}

		/// <summary>The person of a character on the grounds, who comes onto them when first asked for.</summary>
		public Human SearchHuman(int charaId)
		{
			for (int i = 0; i < humans_[0].Size(); i++) {
				Human h = (Human)humans_[0].ElementAt(i);
				if (h.driver_ != null && h.driver_.id_ == charaId) {
					return h;
				}
			}
			Human human = new Human(0, charaId);
			humans_[0].AddElement(human);
			return human;
		}

		/// <summary>Raises the team's rank by n.</summary>
		public void RankUp(int n)
		{
			save_.ints[53] += n;
		}

		/// <summary>The map's chips get their resource sets.</summary>
		public void LoadMapResource(Map map)
		{
			LoadMapChipResource(map);
			resChip_ = new ResourceManager[][] { new ResourceManager[] { resGame_ } };
		}

		/// <summary>Where a car's booster flame sits, facing dir: {x, y} from its centre, and its depth (negative: behind the car).</summary>
		public int[] GetBoostPosition(CarData car, int dir)
		{
			return new int[] { -ROTATE8VECTOR[dir][0] * 8, -ROTATE8VECTOR[dir][1] * 8, ROTATE8VECTOR[dir][1] };
		}

		/// <summary>The screen offset of cell (cx, cy) on the isometric grounds.</summary>
		public int[] GetIsometric(int cx, int cy)
		{
			return new int[] { (cx - cy) * MapChip.WIDTH / 2, (cx + cy) * MapChip.HEIGHT / 2 };
		}

		public void AddNitro(int n, bool save)
		{
			AddNitro(n);
		}

		public void AddGrain(int n, bool save)
		{
			AddGrain(n);
		}
	}
}
