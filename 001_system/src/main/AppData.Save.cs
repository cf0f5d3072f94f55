using System;
using System.Collections.Generic;
using bririlin.unity.io;
using bririlin.unity.util;
using data;
using game;
using java.io;

namespace main
{
	/// <summary>
	/// The save records: sysSave_ (the system's, always there) and save_ (the open game; null
	/// when none is open), kept in record store 0 (the game record also holds the medals, what play changes in the tables' rows, progress flags, seen events, the garage, the store, the crews and the grounds): record 0 the system, 1 the game, 2 the game's
	/// backup, which a load falls back to when the game record is broken.
	/// </summary>
	public partial class AppData
	{
		private const int STORE_SAVE = 0;
		private const int RECORD_SYSTEM = 0;
		private const int RECORD_GAME = 1;
		private const int RECORD_BACKUP = 2;

		public SaveData sysSave_ = NewSystemSave();
		public SaveData save_;

		/// <summary>Makes a new AppData for a start of the program, with the system save read in.</summary>
		public static AppData Create()
		{
			instance_ = new AppData();
			// The service's subsystems are set up before the system save, which holds their blocks, is read.
			system.BririlinService.GetInstance().Init();
			instance_.LoadSystem();
			instance_.CreateForms();
			return instance_;
		}

		private static SaveData NewSystemSave()
		{
			return new SaveData(1, 1, 1);
		}

		/// <summary>Slot counts: one past the highest slot the game uses.</summary>
		private static SaveData NewGameSave()
		{
			return new SaveData(158, 8, 1);
		}

		/// <summary>Opens a new game.</summary>
		public void NewGame()
		{
			save_ = NewGameSave();
			// -1: no race programme chosen yet.
			save_.ints[22] = -1;
			// The frame rate the game runs at (the debug menu offers 20, 30, 60 and 120).
			save_.ints[116] = form.FormManager.GetInstance().GetTargetFps();
			save_.lngs[0] = START_MONEY;
			save_.lngs[6] = GetTimeMillis();
			medal_ = 0;
			flags_ = 0;
			events_ = new HashSet<int>();
			LoadTables();
			store_ = new Store();
			garage_ = new List<Car>();
			groups_ = new Group[] { new Group(0) };
			// The team starts with its driver, a mechanic and a car of the first model.
			groups_[0].driver_ = 1;
			groups_[0].mechanic_.AddElement(new java.lang.JInteger(2));
			Car car = new Car(0, save_.ints[19]++, 0);
			car.color_ = teamData_[0].color_;
			car.durability_ = car.GetSpeck(0);
			garage_.Add(car);
			groups_[0].SetCar(car);
			LoadFactory(new java.util.Vector());
			system.BririlinService.GetInstance().NewGame(false);
		}

		/// <summary>Writes the open game (if any) to its record, or to the backup record; with system, the system record too.</summary>
		public void SaveGame(bool backup, bool system)
		{
			if (save_ != null) {
				global::system.BririlinService service = global::system.BririlinService.GetInstance();
				service.OnSaveGameBegin();
				using (ByteArrayOutputStream os = new ByteArrayOutputStream()) {
					save_.Write(os);
					StreamUtil.WriteInt(os, medal_);
					foreach (TableData[] table in GetTables()) {
						Array.ForEach(table, r => r?.Write(os));
					}
					StreamUtil.WriteInt(os, flags_);
					SaveData.WriteInts(os, new List<int>(events_).ToArray());
					StreamUtil.WriteInt(os, garage_.Count);
					garage_.ForEach(car => {
						StreamUtil.WriteBoolean(os, car != null);
						car?.Write(os);
					});
					StreamUtil.WriteInt(os, store_.stock_.Count);
					store_.stock_.ForEach(pack => {
						StreamUtil.WriteBoolean(os, pack != null);
						pack?.Write(os);
					});
					StreamUtil.WriteInt(os, groups_.Length);
					Array.ForEach(groups_, g => g.Write(os, garage_));
					mapFactory_.Write(os, garage_);
					StreamUtil.Write(os, service.WriteGame());
					Write(backup ? RECORD_BACKUP : RECORD_GAME, os.ToByteArray());
				}
				service.OnSaveGameEnd();
			}
			if (system) {
				SaveSystem();
			}
		}

		/// <summary>Saves the game and its backup, as the game does after each step worth keeping.</summary>
		public void AutoSave()
		{
			SaveGame(true, false);
			SaveGame(false, false);
		}

		public void SaveSystem()
		{
			// A save after the program's end (the start-up's worker) finds a new service that has loaded nothing: the record stays.
			system.BririlinService service = system.BririlinService.GetInstance();
			if (!service.init_) {
				return;
			}
			using (ByteArrayOutputStream os = new ByteArrayOutputStream()) {
				sysSave_.Write(os);
				StreamUtil.Write(os, service.Write());
				Write(RECORD_SYSTEM, os.ToByteArray());
			}
		}

		public bool ExistsGame()
		{
			return RecordStore.ReadRecord(STORE_SAVE, RECORD_GAME) != null || RecordStore.ReadRecord(STORE_SAVE, RECORD_BACKUP) != null;
		}

		/// <summary>Opens the saved game; false when there is none that reads whole.</summary>
		public bool LoadGame()
		{
			foreach (int record in new int[] { RECORD_GAME, RECORD_BACKUP }) {
				byte[] data = RecordStore.ReadRecord(STORE_SAVE, record);
				if (data == null) {
					continue;
				}
				try {
					SaveData save = NewGameSave();
					ByteArrayInputStream s = new ByteArrayInputStream(data);
					save.Read(s);
					int medal = StreamUtil.ReadInt(s);
					LoadTables();
					foreach (TableData[] table in GetTables()) {
						Array.ForEach(table, r => r?.Read(s));
					}
					int flags = StreamUtil.ReadInt(s);
					int[] events = SaveData.ReadInts(s);
					List<Car> garage = new List<Car>();
					for (int i = StreamUtil.ReadInt(s); i > 0; i--) {
						garage.Add(StreamUtil.ReadBoolean(s) ? Car.Read(s) : null);
					}
					Store store = new Store();
					for (int i = StreamUtil.ReadInt(s); i > 0; i--) {
						store.stock_.Add(StreamUtil.ReadBoolean(s) ? DataPack.Read(s) : null);
					}
					Group[] groups = new Group[StreamUtil.ReadInt(s)];
					for (int i = 0; i < groups.Length; i++) {
						groups[i] = Group.Read(s, garage);
					}
					java.util.Vector buildings = game.factory.MapFactory.ReadBuildings(s, garage);
					garage_ = garage;
					store_ = store;
					groups_ = groups;
					flags_ = flags;
					events_ = new HashSet<int>(events);
					medal_ = medal;
					if (s.Available() > 0) {
						system.BririlinService.GetInstance().LoadGame(StreamUtil.Read(s));
					}
					save_ = save;
					LoadFactory(buildings);
					return true;
				} catch (Exception e) {
					Log.Info("broken game record " + record, e);
				}
			}
			return false;
		}

		private void LoadSystem()
		{
			byte[] data = RecordStore.ReadRecord(STORE_SAVE, RECORD_SYSTEM);
			sysSave_ = NewSystemSave();
			if (data != null) {
				ByteArrayInputStream s = new ByteArrayInputStream(data);
				sysSave_.Read(s);
				if (s.Available() > 0) {
					system.BririlinService.GetInstance().Load(StreamUtil.Read(s));
				}
			}
		}

		private static void Write(int record, byte[] data)
		{
			RecordStore store = RecordStore.OpenRecordStore(STORE_SAVE);
			try {
				store.WriteRecord(record, data);
			} finally {
				store.CloseRecordStore();
			}
		}
	}
}
