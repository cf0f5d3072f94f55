/*
 * Builds the game's tables from tab-separated files and holds the open game's store, garage and
 * crews. LoadTable uses reflection: each header cell names a public field of the row type, Parse
 * converts each non-empty cell to that field's type, and each finished row goes into the array at
 * its id_. LoadTables refills every table (the constructor, a new game and a load call it) and
 * then turns item gift codes into packs. GetTables hands the save code these tables in one fixed
 * order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using data;
using game;

namespace main
{
	/// <summary>
	/// The game's tables, read from the tab-separated files in res/data beside the program: a
	/// header line of field names, then one row a line. Each table is an array by id (unused ids
	/// are null). Lists are "1,2,3", lists of lists "1,2;3,4".
	/// </summary>
	public partial class AppData
	{
		public BodyStyleData[] bodyStyleData_;
		public CarData[] carData_;
		public Character[] characters_;
		public ChipModel[] chipModels_;
		public CircuitData[] circuitData_;
		public DriveData[] driveData_;
		public EntryData[] entryData_;
		public ItemData[] itemData_;
		public LicenseData[] licenseData_;
		public LimitedLotteryData[] limitedLotData_;
		public PartsData[] partsData_;
		public PartsTypeData[] partsTypeData_;
		public RankBonusData[] rankBonusData_;
		public SkillData[] skillData_;
		public SponsorData[] sponsorData_;
		public TeamData[] teamData_;
		public TechnologyData[] technologyData_;
		public TrainingData[] trainingData_;

		public Store store_ = new Store();
		public List<Car> garage_ = new List<Car>();
		public Group[] groups_ = new Group[0];

		private AppData()
		{
			// Tables are read when the instance is made, so GetInstance and Create both return an
			// AppData whose tables are filled.
			LoadTables();
		}

		/// <summary>Reads every table afresh, as a new game starts them.</summary>
		private void LoadTables()
		{
			bodyStyleData_ = LoadTable<BodyStyleData>("body_style");
			carData_ = LoadTable<CarData>("car");
			characters_ = LoadTable<Character>("character");
			chipModels_ = LoadTable<ChipModel>("chip_model");
			circuitData_ = LoadTable<CircuitData>("circuit");
			driveData_ = LoadTable<DriveData>("drive");
			entryData_ = LoadTable<EntryData>("entry");
			itemData_ = LoadTable<ItemData>("item");
			licenseData_ = LoadTable<LicenseData>("license");
			limitedLotData_ = LoadTable<LimitedLotteryData>("limited_lottery");
			partsData_ = LoadTable<PartsData>("parts");
			partsTypeData_ = LoadTable<PartsTypeData>("parts_type");
			rankBonusData_ = LoadTable<RankBonusData>("rank_bonus");
			skillData_ = LoadTable<SkillData>("skill");
			sponsorData_ = LoadTable<SponsorData>("sponsor");
			teamData_ = LoadTable<TeamData>("team");
			technologyData_ = LoadTable<TechnologyData>("technology");
			trainingData_ = LoadTable<TrainingData>("training");
			foreach (ItemData item in itemData_) {
				// Each gift entry holds one packed code from Parse; it is replaced by what
				// UnpackElements makes of that code.
				if (item != null) item.billingGift_ = Array.ConvertAll(item.billingGift_, p => UnpackElements(p.Get<int>()));
			}
		}

		/// <summary>The tables whose rows the game save keeps what play changes of.</summary>
		private TableData[][] GetTables()
		{
			// SaveGame writes and LoadGame reads table rows in this order, so reordering or adding
			// a table changes how records already written are read.
			return new TableData[][] { bodyStyleData_, carData_, characters_, chipModels_, circuitData_, driveData_, entryData_, itemData_,
				licenseData_, limitedLotData_, partsData_, partsTypeData_, rankBonusData_, skillData_, sponsorData_, teamData_, technologyData_, trainingData_ };
		}

		public static T[] LoadTable<T>(string name) where T : TableData, new()
		{
			string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "res", "data", name + ".tsv"));
			string[] header = lines[0].Split('\t');
			List<T> rows = new List<T>();
			for (int i = 1; i < lines.Length; i++) {
				if (lines[i].Trim().Length == 0) {
					continue;
				}
				string[] cells = lines[i].Split('\t');
				T row = new T();
				// Cells past the header are ignored, and a short row leaves its last fields at
				// their defaults, as an empty cell does.
				for (int c = 0; c < header.Length && c < cells.Length; c++) {
					if (cells[c].Length > 0) {
						// The header name must match a public field of T exactly, including case.
						FieldInfo f = typeof(T).GetField(header[c]);
						f.SetValue(row, Parse(cells[c], f.FieldType));
					}
				}
				rows.Add(row);
			}
			// Example: rows with ids 0 and 3 give an array of length 4 with null at 1 and 2; with
			// no rows max stays -1 and the array is empty; a repeated id keeps the later row.
			int max = -1;
			rows.ForEach(r => max = Math.Max(max, r.id_));
			T[] table = new T[max + 1];
			rows.ForEach(r => table[r.id_] = r);
			return table;
		}

		private static object Parse(string s, Type t)
		{
			// A literal backslash-n in the file becomes a line break.
			if (t == typeof(string)) return s.Replace("\\n", "\n");
			// Only "1" and "true" read as true; "0", "TRUE" or anything else reads false.
			if (t == typeof(bool)) return s == "1" || s == "true";
			if (t == typeof(int[])) return Util.GetIntArray(s);
			if (t == typeof(int[][])) return Util.GetInt2Array(s);
			// Packed element codes, which LoadTables turns into packs once every table is read.
			if (t == typeof(DataPack[])) return Array.ConvertAll(Util.GetIntArray(s), c => new DataPack(c));
			// Numbers are parsed with the invariant culture, so "1.5" reads the same whatever the
			// device's locale.
			return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		}
	}
}
