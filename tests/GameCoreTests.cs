/*
 * Checks the game's own data through the Game harness. Each test starts a new game from the title,
 * changes the AppData singleton directly or through key and tap commands, then reads back money,
 * medals, events, buildings or saves. Restart tests call Player.Start again, which replaces the
 * AppData instance, so the test fetches it anew and continues from the title before checking.
 * Timed steps add milliseconds to save_.lngs[3], which the calendar and the building and training
 * timers follow, then step frames.
 */
using System;
using form;
using main;
using Xunit;

public class GameCoreTests
{
	/// <summary>
	/// Seventy frames pass the splash and Return decides the title's first entry; the game form on
	/// top confirms the start before the singleton is returned.
	/// </summary>
	private static AppData StartNewGame()
	{
		Game.Start();
		Game.Do("wait 70", "key Return", "wait 1");
		Assert.IsType<GameForm>(Game.Top());
		return AppData.GetInstance();
	}

	[Fact]
	public void TitleStartsANewGameWhoseSaveLoadsAfterARestart()
	{
		AppData a = StartNewGame();
		// A new game starts with 300,000 in money, which later tests also rely on.
		Assert.Contains("300,000G", Game.Screen());
		// Changes every kind of saved state so the restart must bring each one back: raw ints,
		// longs and strings, medals, car and item states, a flag, an event, a garage car with
		// parts, a group's car and mechanic, and a stored kit.
		a.save_.ints[153] = 7;
		a.save_.lngs[7] = 1L << 40;
		a.save_.strs[0] = "s";
		a.AddMedal(12, 0);
		a.carData_[2].ChangeState(1);
		a.store_.Add(a.itemData_[1], 3);
		a.On(1024);
		a.EndEvent(361);
		game.Car car = new game.Car(0, 5, 1, 2);
		car.SetEquip(1, new game.Parts(a.partsData_[0], null));
		a.garage_.Add(car);
		a.groups_[0].SetCar(car);
		a.groups_[0].mechanic_.AddElement(new java.lang.JInteger(2));
		a.store_.Add(new game.CarKit(new game.Car(0, 6, 0, 0)));
		// The restarted player has a new AppData with no save until the title continues.
		Game.Current = Player.Start();
		a = AppData.GetInstance();
		Assert.Null(a.save_);
		Game.Do("wait 70");
		// The title offers continue only because a save exists.
		Assert.Contains("つづきから", Game.Screen());
		Game.Do("key Return", "wait 1");
		Assert.IsType<GameForm>(Game.Top());
		Assert.Equal(7, a.save_.ints[153]);
		Assert.Equal(1L << 40, a.save_.lngs[7]);
		Assert.Equal("s", a.save_.strs[0]);
		Assert.Contains("メダル 12枚", Game.Screen());
		Assert.Equal(1, a.carData_[2].state_);
		Assert.Equal(3, a.itemData_[1].GetStock());
		Assert.True(a.Check(1024) && !a.Check(1));
		Assert.True(a.CheckAlreadyEvent(361));
		// The group's car is the same object as garage entry 1, so the link survives the save as a
		// reference.
		Assert.Same(a.garage_[1], a.groups_[0].car_);
		Assert.Equal(new[] { 5, 1, 2 }, new[] { a.garage_[1].id_, a.garage_[1].GetData().id_, a.garage_[1].grade_ });
		Assert.Equal(a.partsData_[0], a.garage_[1].parts_[1].GetData());
		Assert.Equal(a.characters_[2], a.groups_[0].GetMembers()[1]);
		// The store lists the kit's car name and the item's name.
		Assert.Equal(new[] { "ベーシックセダン", "ニトロ" }, a.store_.GetList().ConvertAll(p => p.GetName()));
	}

	[Fact]
	public void ProgressInTheTablesAndOnTheGroundsComesBackAfterARestart()
	{
		AppData a = StartNewGame();
		// Changes table progress, a character, a technology and a lab with a training in progress,
		// all of which the restart must restore.
		a.entryData_[0].nextCircuit_ = 1;
		a.entryData_[0].highRank_ = 0;
		a.entryData_[0].championCount_ = 2;
		data.Character hayate = a.characters_[1];
		// One level up gives level 4 after the restart; finishing the training gives 5.
		hayate.LevelUp();
		hayate.status_[0] += 5;
		hayate.energy_ = 40;
		a.technologyData_[0].level_ = 1;
		game.map.Building lab = new game.map.Building(a.chipModels_[1]);
		lab.BuildEnd(true);
		lab.UpgradeEnd();
		lab.car_ = a.garage_[0];
		lab.laboTask_.Init(1, null);
		lab.laboTask_.AddWorkTaskTraining(hayate);
		lab.laboTask_.Start();
		a.mapFactory_.Place(lab);
		// Copied before the restart, which makes new character objects.
		int[] status = (int[])hayate.status_.Clone();
		Game.Current = Player.Start();
		a = AppData.GetInstance();
		Game.Do("wait 70", "key Return", "wait 1");
		Assert.Equal(new[] { 1, 0, 2 }, new[] { a.entryData_[0].nextCircuit_, a.entryData_[0].highRank_, a.entryData_[0].championCount_ });
		hayate = a.characters_[1];
		Assert.Equal(new[] { 4, 40 }, new[] { hayate.level_, hayate.energy_ });
		Assert.Equal(status, hayate.status_);
		Assert.Equal(1, a.technologyData_[0].level_);
		lab = Assert.IsType<game.map.Building>(Assert.Single(a.mapFactory_.buildings_));
		Assert.Equal("研究所", lab.GetName());
		Assert.Equal(2, lab.level_);
		Assert.False(lab.IsConstructing());
		Assert.Same(a.garage_[0], lab.car_);
		// The training still has time left after the restart; finishing it raises the level from 4
		// to 5.
		Assert.True(lab.laboTask_.GetRemainingTime() > 0);
		lab.laboTask_.Finish();
		Assert.Equal(5, hayate.level_);
	}

	[Fact]
	public void TablesLoadFromTheirDataFiles()
	{
		AppData a = StartNewGame();
		Assert.Equal("スポーツクーペ", a.carData_[1].name_);
		Assert.Equal(120, a.carData_[1].GetSpeck(0, null, false, true));
		Assert.True(a.carData_[1].Check(64L));
		Assert.Equal("クーペ", a.carData_[1].GetBodyStyle().name_);
		game.Parts p = new game.Parts(a.partsData_[0], null);
		p.SetGrade(9);
		// The test expects performance 0 at grade 9 to be 10 + 5 × 3 = 25.
		Assert.Equal(10 + 5 * 3, p.GetPerformance(0));
		Assert.Equal(a.circuitData_[2], a.entryData_[2].GetCircuit(0));
	}

	[Fact]
	public void ABrokenGameRecordLoadsFromItsBackup()
	{
		AppData a = StartNewGame();
		// Points are set to 5 and auto-saved, so the backup holds that value.
		a.save_.ints[21] = 5;
		a.AutoSave();
		string rs = UnityEngine.Application.persistentDataPath + "/" + UnityEngine.Application.productName + "/rs/";
		// Four bytes overwrite the first record, so that record cannot load.
		System.IO.File.WriteAllBytes(rs + "rs0_1", new byte[] { 0, 0, 0, 9 });
		a.save_ = null;
		// LoadGame falls back to the backup; with rs0_2 deleted as well, it fails.
		Assert.True(a.LoadGame());
		Assert.Equal(5, a.save_.ints[21]);
		System.IO.File.Delete(rs + "rs0_2");
		Assert.False(a.LoadGame());
	}

	[Fact]
	public void CalendarFollowsTheClockAndTheSavesTimeOffset()
	{
		AppData a = StartNewGame();
		// The calendar gives year, month, day and weekday first, then the time; the first four are
		// compared to the clock.
		DateTime now = DateTime.Now;
		int[] c = a.GetCalendar(null, false);
		Assert.Equal(new[] { now.Year, now.Month, now.Day, (int)now.DayOfWeek }, c[..4]);
		// One day in milliseconds added to the offset moves the date by one.
		a.save_.lngs[3] += 86400000L;
		Assert.Equal(now.AddDays(1).Day, a.GetCalendar(null, false)[2]);
		// 29 Feb 2024 13:05:09 local time is a Thursday, weekday 4 counting Sunday as 0.
		long t = new DateTimeOffset(2024, 2, 29, 13, 5, 9, TimeZoneInfo.Local.GetUtcOffset(new DateTime(2024, 2, 29))).ToUnixTimeMilliseconds();
		Assert.Equal(new[] { 2024, 2, 29, 4, 13, 5, 9 }, a.GetCalendar(t, false));
	}

	[Fact]
	public void MoneyPointsAndMedalsAreSpentOnlyWhenThereAreEnough()
	{
		AppData a = StartNewGame();
		// With exactly 300,000, a check of 300,000 passes and one more fails; spending 100,000
		// leaves 200,000 in lngs[0].
		Assert.True(a.CheckMoney(300000));
		Assert.False(a.CheckMoney(300001));
		a.SubMoney(100000, true);
		Assert.Equal(200000, a.save_.lngs[0]);
		Assert.False(a.CheckPoint(1));
		// Points are held in ints[21]: 3 minus 2 leaves 1, enough for a check of 1.
		a.save_.ints[21] = 3;
		a.SubPoint(2);
		Assert.True(a.CheckPoint(1));
		Assert.False(a.CheckMedal(1));
		a.AddMedal(10, 0);
		Assert.True(a.CheckMedal(10));
		// After this spend the 10 medals no longer cover 7; adding -100 floors the total at 0.
		a.SubMedal(4, 7, 4, new int[0]);
		Assert.False(a.CheckMedal(7));
		a.AddMedal(-100, 0);
		Assert.Equal(0, a.GetMedal());
	}

	[Fact]
	public void GameScreenOpensTheMainMenuAndItsModesGoBackOnTheirLabel()
	{
		AppData a = StartNewGame();
		// Program mode draws its label; the tap at 120 470 leaves it, and the tap at 40 470 opens
		// the main menu.
		a.frmGame_.ProgramMode();
		Game.Do("wait 1");
		Assert.Contains("レースプログラム: -", Game.Screen());
		Game.Do("tap 120 470");
		Assert.DoesNotContain("レースプログラム", Game.Screen());
		Game.Do("tap 40 470");
		Assert.Equal(SubForm.TYPE_MAIN_MENU, Assert.IsType<SubForm>(Game.Top()).type_);
		// Removing all menu forms puts the game form back on top.
		a.RemoveAllMenuForms();
		Assert.Same(a.frmGame_, Game.Top());
	}

	/// <summary>The main menu's build row, then the row of the model and decide in the building screen it opens.</summary>
	private static void Build(int row)
	{
		// Two frames after each decide let the next screen open before the following key.
		Game.Do("tap 40 470", "wait 2", "key Return", "wait 2");
		for (int i = 0; i < row; i++) {
			Game.Do("key DownArrow");
		}
		Game.Do("key Return", "wait 2", "key Return", "wait 2");
	}

	[Fact]
	public void BuildRowBuildsOnTheGroundsForItsPriceAndTheClockFinishesIt()
	{
		AppData a = StartNewGame();
		// Row 2 builds a warehouse: money goes from 300,000 to 290,000, and the model's stock
		// drops to 0.
		Build(2);
		game.map.Building b = (game.map.Building)a.mapFactory_.buildings_.ElementAt(0);
		Assert.Equal(new object[] { "倉庫", true, 290000L, 0 }, new object[] { b.GetName(), b.IsConstructing(), a.save_.lngs[0], a.chipModels_[214].stock_ });
		Game.Do("key Escape", "key Escape", "key Escape");
		Assert.Contains("倉庫(建設中)", Game.Screen());
		// An hour on the clock ends construction, and 60 more frames let the completion message
		// show.
		a.save_.lngs[3] += 3600000L;
		Game.Do("wait 1");
		Assert.False(b.IsConstructing());
		Game.Do("wait 60");
		Assert.Contains("倉庫 Lv1", Game.Screen());
		Assert.Contains("倉庫が完成しました", Game.Screen());
		// Row 2 now fails for lack of stock; with money at 0, row 6 fails for money, so only one
		// building stands.
		Build(2);
		Assert.Contains("倉庫の在庫がありません", Game.Screen());
		Game.Do("key Return", "key Escape", "key Escape", "key Escape");
		a.save_.lngs[0] = 0;
		Build(6);
		Assert.Contains("お金が足りません", Game.Screen());
		Assert.Equal(1, a.mapFactory_.buildings_.Size());
	}

	[Fact]
	public void ChoosingABuildingOpensItsScreenWhoseUpgradeTakesMoneyAndTheStoreOpensTheStore()
	{
		AppData a = StartNewGame();
		game.map.Building b = new game.map.Building(a.chipModels_[214]);
		b.BuildEnd(false);
		a.mapFactory_.Place(b);
		// Tapping the placed building opens its info sub form, which is also found by type.
		Game.Do("wait 1", "tap 175 86");
		SubForm info = Assert.IsType<SubForm>(Game.Top());
		Assert.Same(b, info.building_);
		Assert.Same(info, a.GetSubForm(SubForm.TYPE_BUILD_INFO));
		// E then Return starts an upgrade for 50,000, leaving 250,000.
		Game.Do("key E", "wait 2", "key Return", "wait 2");
		Assert.Equal(250000, a.save_.lngs[0]);
		Assert.True(b.isUpgrade_);
		// The next action then opens the store.
		Game.Do("key RightArrow", "key Return", "wait 2", "key Return", "wait 2");
		Assert.Equal(SubForm.TYPE_STORE, Assert.IsType<SubForm>(Game.Top()).type_);
	}

	/// <summary>A finished building of model on the grounds' first cell, where the game screen's cursor starts, opened by decide.</summary>
	private static game.map.Building OpenBuilding(AppData a, int model)
	{
		game.map.Building b = new game.map.Building(a.chipModels_[model]);
		b.BuildEnd(false);
		a.mapFactory_.Place(b);
		Game.Do("wait 1", "key Return", "wait 2");
		return b;
	}

	[Fact]
	public void TheShopOffersItsTwoActionsAndTheSecondOpensTheEntryList()
	{
		AppData a = StartNewGame();
		// The shop lists two actions, with the cursor on the first.
		OpenBuilding(a, 249);
		Assert.Contains("> エサを買い", Game.Screen());
		Assert.Contains("  レースに申し込む", Game.Screen());
		Game.Do("key DownArrow", "key Return", "wait 2");
		SubForm list = Assert.IsType<SubForm>(Game.Top());
		// The second action opens the entry list with 1 as its first argument.
		Assert.Equal(new[] { SubForm.TYPE_ENTRY_LIST, 1 }, new[] { list.type_, list.arg1_ });
	}

	[Fact]
	public void TheTrainingBuildingTrainsTheChosenMechanicForItsCostUntilTheClockEndsIt()
	{
		AppData a = StartNewGame();
		game.map.Building b = OpenBuilding(a, 208);
		data.Character minami = a.characters_[2];
		int level = minami.level_;
		// Opening training and leaving with Escape starts nothing, so the task type stays -1.
		Game.Do("key Return", "wait 2", "key Return", "key Escape", "wait 2");
		Assert.Equal(-1, b.laboTask_.type_);
		Game.Do("key Return", "wait 2");
		Assert.Contains("ミナミ Lv" + level, Game.Screen());
		// Choosing the mechanic and confirming takes the training cost from 300,000 and sets the
		// task type to 1.
		Game.Do("key Return", "key DownArrow", "key Return", "wait 2");
		Assert.Equal(300000 - b.GetTrainingCost(), a.save_.lngs[0]);
		Assert.Equal(1, b.laboTask_.type_);
		// An upgrade started while the mechanics train is what the second button's medals finish.
		a.AddMedal(1000, 0);
		// The upgrade ends at level 2 with its flag off, the training stays type 1, and 1000
		// medals drop to 994.
		Game.Do("key Return", "wait 2", "key E", "wait 2", "key Return", "wait 2", "key Return", "wait 2", "key E", "wait 2", "key Return", "wait 2");
		Assert.Equal(new object[] { false, 2, 1, 994 }, new object[] { b.isUpgrade_, b.level_, b.laboTask_.type_, a.GetMedal() });
		// Adding the remaining time to the clock ends the training, so the mechanic gains one
		// level.
		a.save_.lngs[3] += b.laboTask_.GetRemainingTime();
		Game.Do("wait 2");
		Assert.Equal(level + 1, minami.level_);
	}

	[Fact]
	public void TheOfficeListsItsSponsorFirstAndMakesTheChosenOneItsSponsor()
	{
		AppData a = StartNewGame();
		game.map.Building b = OpenBuilding(a, 221);
		// A level 2 office with sponsor 0, and sponsor 1 made available.
		b.level_ = 2;
		b.sponsor_ = 0;
		a.sponsorData_[1].ChangeState(1);
		// Escape leaves the sponsor unchanged; DownArrow then Return picks sponsor 1 and returns
		// to the game form.
		Game.Do("key Return", "wait 2", "key Escape", "wait 2");
		Assert.Equal(0, b.sponsor_);
		Game.Do("key Return", "wait 2", "key DownArrow", "key Return", "wait 2");
		Assert.Equal(1, b.sponsor_);
		Assert.IsType<GameForm>(Game.Top());
		// Reopening lists the chosen sponsor first, so the list is 1 then 0.
		Game.Do("key Return", "wait 2", "key Return", "wait 2");
		Assert.Equal(new[] { 1, 0 }, Assert.IsType<SubForm>(Game.Top()).list1_);
		Assert.Contains("自動車メーカー", Game.Screen());
	}

	[Fact]
	public void TheParkingBuildingIsBuiltThenParksAGarageCarAndTakesItOut()
	{
		AppData a = StartNewGame();
		// Row 7 builds the parking; half an hour ends construction before the first garage car is
		// parked.
		Build(7);
		game.map.Building b = (game.map.Building)a.mapFactory_.buildings_.ElementAt(0);
		Assert.Equal("立体駐車場", b.GetName());
		a.save_.lngs[3] += 1800000L;
		Game.Do("key Escape", "key Escape", "key Escape", "wait 2", "key Return", "wait 2", "key Return", "wait 2", "key Return", "wait 2");
		Assert.Same(a.garage_[0], b.car_);
		Game.Do("key Return", "wait 2");
		Assert.Contains("駐車中 ベーシックセダン", Game.Screen());
		// The second action takes the car out.
		Game.Do("key DownArrow", "key Return", "wait 2");
		Assert.Null(b.car_);
	}

	[Fact]
	public void TheStatueParksTheChosenCar()
	{
		AppData a = StartNewGame();
		// A second garage car, so the statue's list has a row below the first car.
		a.garage_.Add(new game.Car(0, 5, 1));
		game.map.Building b = OpenBuilding(a, 241);
		Game.Do("key Return", "wait 2");
		Assert.Contains("スポーツクーペ", Game.Screen());
		Game.Do("key DownArrow", "key Return", "wait 2");
		Assert.Same(a.garage_[1], b.car_);
		Assert.IsType<GameForm>(Game.Top());
	}

	[Fact]
	public void AnEventShowsOverTheScreenItsCallerOpens()
	{
		AppData a = StartNewGame();
		OpenBuilding(a, 221);
		Game.Do("key Return", "wait 3");
		Assert.IsType<bririlin.unity.form.DialogForm>(Game.Top());
		string screen = Game.Screen();
		// The event's text must be drawn before the dialog's text: its index lies between 0 and
		// the dialog text's index.
		Assert.InRange(screen.IndexOf("地元商店街"), 0, screen.IndexOf("スポンサーの候補が1社あります"));
	}

	[Fact]
	public void GroundsModesMoveTheTeamWidenTheSiteAndMoveABuildingAndAreSaved()
	{
		AppData a = StartNewGame();
		// A building and a field are placed, and the field is moved to 2,1.
		game.map.Building b = new game.map.Building(a.chipModels_[215]);
		game.map.Building field = new game.map.Building(a.chipModels_[250]);
		a.mapFactory_.Place(b);
		a.mapFactory_.Place(field);
		a.mapFactory_.Put(field, 2, 1);
		// Each mode ends by a tap or a decide; extension grows site 2 from 5×5 to 7×7.
		a.frmGame_.MovingMode();
		Game.Do("wait 1", "tap 40 470");
		Assert.Contains("敷地2 5×5", Game.Screen());
		a.frmGame_.ExtentionMode(2);
		Game.Do("wait 1", "tap 40 470");
		Assert.Contains("敷地2 7×7", Game.Screen());
		a.frmGame_.ReplaceMode(b.mapchip_);
		Game.Do("key RightArrow", "key Return", "wait 1");
		Assert.Contains("移設先を選んでください", Game.Screen());
		// One step right then two steps down puts the building at 1,2.
		Game.Do("key DownArrow", "key DownArrow", "key Return", "wait 1");
		Assert.Equal(new[] { 1, 2 }, new[] { ((game.map.MapChip)b.mapchip_).xi_, ((game.map.MapChip)b.mapchip_).yi_ });
		a.AutoSave();
		// After the save and a restart, the site size and the building at 2,3 come back.
		Game.Current = Player.Start();
		Game.Do("wait 70", "key Return", "wait 1");
		Assert.Contains("敷地2 7×7", Game.Screen());
		Assert.Equal("ガレージ", AppData.GetInstance().mapFactory_.GetBuilding(2, 3).GetName());
	}

	[Fact]
	public void EventsShowTheirTextOnceMarked()
	{
		AppData a = StartNewGame();
		Assert.False(a.CheckAlreadyEvent(221));
		// Running event 221 marks it as done and shows its text after a frame.
		a.ExecEvent(221, null, null);
		Game.Do("wait 1");
		Assert.True(a.CheckAlreadyEvent(221));
		Assert.Contains("車がありません", Game.Screen());
	}

	[Fact]
	public void PackedCodesGiveBackTheirPacks()
	{
		AppData a = StartNewGame();
		game.Parts p = new game.Parts(a.partsData_[1], null);
		p.SetGrade(2);
		// Packing then unpacking parts keeps their data and grade.
		game.DataPack back = a.UnpackElements(a.PackElements(new game.DataPack(p)));
		Assert.Equal(a.partsData_[1], back.Get<game.Parts>().GetData());
		Assert.Equal(2, back.Get<game.Parts>().grade_);
		Assert.Equal(a.itemData_[1], a.UnpackElements(a.rankBonusData_[0].sales_[0][0]).Get<data.ItemData>());
		// A table's packed code unpacks to an item, and this code unpacks to null.
		Assert.Null(a.UnpackElements(4009900));
	}
}
