/*
 * Plays the menus with key and tap commands on the Game harness and checks the forms, save slots
 * and game data that they change. NewGame gets a game past its opening screen. Choose moves the
 * cursor down and decides, and OpenSystemMenu and OpenTalent chain taps and Choose calls, so each
 * row index passed to Choose depends on the order of that menu's rows. OpenDebug pushes a race
 * menu and opens the debug form from it. Tests write AppData's save arrays directly to set up
 * money (lngs[0]), the clock offset (lngs[3]) and research data (ints[21]), and they read those
 * same slots to check results.
 */
using System;
using System.Linq;
using form;
using main;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Returns the AppData instance that every later check in the test reads.
	/// </summary>
	private static AppData NewGame()
	{
		Game.Start();
		Game.Do("wait 70", "key Return", "wait 1");
		return AppData.GetInstance();
	}

	/// <summary>Moves the cursor down n rows and decides.</summary>
	internal static void Choose(int n)
	{
		// Choose(0) decides the current row without moving.
		for (int i = 0; i < n; i++) {
			Game.Do("key DownArrow");
		}
		Game.Do("key Return", "wait 2");
	}

	/// <summary>The game screen's menu soft label, then the main menu's last row (system).</summary>
	internal static void OpenSystemMenu()
	{
		// tap 40 470 hits the menu soft label; other tests close menus with tap 120 470 and open
		// the grand prix menu with tap 200 470.
		Game.Do("tap 40 470", "wait 2");
		Choose(8);
		// Checking the quit row's text here makes a change in row order fail at once instead of
		// later in the test.
		Assert.Contains("ゲーム終了", Game.Screen());
	}

	[Fact]
	public void QuitAsksFirstAndYesEndsTheProgram()
	{
		NewGame();
		OpenSystemMenu();
		// Row 7 of the system menu is quit.
		Choose(7);
		Assert.Contains("ゲームを終了します", Game.Screen());
		// The cursor starts on no: deciding it keeps the game.
		Game.Do("key Return", "wait 2");
		Assert.NotEqual(0, FormManager.GetInstance().GetFormsNum());
		// The system menu is still open on the quit row: Choose(0) opens the dialog again, and
		// LeftArrow moves to yes before deciding.
		Choose(0);
		Game.Do("key LeftArrow", "key Return", "wait 2");
		Assert.Equal(0, FormManager.GetInstance().GetFormsNum());
	}

	[Fact]
	public void BackToTitleLeavesOnlyTheTitle()
	{
		NewGame();
		OpenSystemMenu();
		// Row 6 is back to title.
		Choose(6);
		Assert.IsType<TitleForm>(Game.Top());
		Assert.Equal(1, FormManager.GetInstance().GetFormsNum());
	}

	[Fact]
	public void MainMenuRowOpensItsScreenAndClosesTheMenus()
	{
		NewGame();
		Game.Do("tap 40 470", "wait 2");
		Assert.Contains("レース日程", Game.Screen());
		// The office sub-menu's member list.
		Choose(5);
		Choose(0);
		SubForm list = Assert.IsType<SubForm>(Game.Top());
		Assert.Equal(SubForm.TYPE_MEMBERLIST, list.type_);
		// Two forms remain, the member list and the game screen, so both menus were closed.
		Assert.Equal(-1, list.arg1_);
		Assert.Equal(2, FormManager.GetInstance().GetFormsNum());
		Game.Do("tap 120 470", "wait 2");
		Assert.IsType<GameForm>(Game.Top());
	}

	[Fact]
	public void GrandPrixMenuShowsTheRaceProgramme()
	{
		NewGame();
		Game.Do("tap 200 470", "wait 2");
		Choose(0);
		Assert.IsType<GameForm>(Game.Top());
		Assert.Contains("レースプログラム", Game.Screen());
	}

	[Fact]
	public void RaceRowWithoutACarTellsSoAndNoScheduleRowIsShut()
	{
		AppData a = NewGame();
		// An empty garage makes the race row refuse with a message.
		a.garage_.Clear();
		Game.Do("tap 40 470", "wait 2");
		Choose(1);
		Assert.Contains("車がありません", Game.Screen());
		Game.Do("key Return", "wait 2");
		Assert.IsType<GameForm>(Game.Top());
		// Setting every entry's last date to 1 shuts all scheduled races, so the same row now
		// reports that none is scheduled.
		Array.ForEach(a.entryData_, e => { if (e != null) e.entryLastDate_ = 1; });
		Game.Do("tap 40 470", "wait 2");
		Choose(1);
		Assert.Contains("開催予定のレースが", Game.Screen());
	}

	[Fact]
	public void RetireFromTheRaceMenuEndsTheRace()
	{
		RaceForm race = RaceTests.EnterRace(200, 100, 100);
		// After 200 race frames the race menu opens from the same soft label.
		Game.Do("wait 200", "tap 40 470", "wait 1");
		Choose(2);
		Assert.Contains("レースを棄権します", Game.Screen());
		// LeftArrow moves to yes; the race then goes to its result state.
		Game.Do("key LeftArrow", "key Return", "wait 2");
		Assert.Equal(RaceForm.STATE_RESULT, race.state_);
		Assert.IsType<RaceForm>(Game.Top());
	}

	/// <summary>The main menu's talent row (人材), then its row n.</summary>
	private static void OpenTalent(int n)
	{
		Game.Do("tap 40 470", "wait 2");
		Choose(4);
		Choose(n);
	}

	[Fact]
	public void TrainingFromTheTalentMenuPaysThenRaisesTheStatusAndRefusesWithoutMoney()
	{
		AppData a = NewGame();
		data.Character hayate = a.characters_[1];
		int speed = hayate.status_[0];
		OpenTalent(0);
		Assert.Contains("お金とスタミナを使います", Game.Screen());
		Game.Do("key Return", "wait 2");
		Assert.Contains("走り込み", Game.Screen());
		// 60 frames let the training run before its result is decided.
		Game.Do("key Return", "wait 60", "key Return", "wait 2");
		// 300000 starting money less 1000 for one training leaves 299000.
		Assert.Equal(299000, a.save_.lngs[0]);
		Assert.True(hayate.status_[0] > speed);
		Assert.Equal(70, hayate.energy_);
		// 999 is below the training's cost, so the next decide must refuse and leave the 999
		// untouched.
		a.save_.lngs[0] = 999;
		Game.Do("key Return", "wait 2");
		Assert.Contains("お金が足りません", Game.Screen());
		Assert.Equal(999, a.save_.lngs[0]);
	}

	[Fact]
	public void RepairFromTheTalentMenuEndsOnTheGameClockWithTheCarWholeAndPaid()
	{
		AppData a = NewGame();
		game.Car car = a.garage_[0];
		car.durability_ = 40;
		// Time and cost are read while durability is 40, before the order changes anything.
		long time = game.Group.GetRepairTime(car);
		long cost = game.Group.GetRepairCost(car);
		OpenTalent(1);
		Assert.Contains("修理する車", Game.Screen());
		// The order's message goes before the end's shows.
		Game.Do("key Return", "wait 60");
		Assert.Same(car, a.groups_[0].repair_);
		// Half the repair time on the clock offset leaves the car at 40. The second half finishes
		// it: durability returns to GetSpeck(0), the cost is paid and the group's repair slot is
		// cleared.
		a.save_.lngs[3] += time / 2;
		Game.Do("wait 2");
		Assert.Equal(40, car.durability_);
		a.save_.lngs[3] += time / 2;
		Game.Do("wait 2");
		Assert.Equal(car.GetSpeck(0), car.durability_);
		Assert.Equal(300000 - cost, a.save_.lngs[0]);
		Assert.Null(a.groups_[0].repair_);
		Assert.Contains("修理が終わりました", Game.Screen());
	}

	[Fact]
	public void ARepairOrderedBeforeAQuitEndsAtTheNextStartOnTheTimeThatPassed()
	{
		AppData a = NewGame();
		a.garage_[0].durability_ = 40;
		OpenTalent(1);
		Game.Do("key Return", "wait 60");
		// The clock moves on with no frame of the game screen, and the program ends.
		a.save_.lngs[3] += game.Group.GetRepairTime(a.garage_[0]);
		// The restart builds a new AppData, so the instance is fetched again after start-up.
		Game.Current = Player.Start();
		Game.Do("wait 70", "key Return", "wait 2");
		a = AppData.GetInstance();
		Assert.Equal(a.garage_[0].GetSpeck(0), a.garage_[0].durability_);
		Assert.Contains("修理が終わりました", Game.Screen());
	}

	[Fact]
	public void AnItemFromTheTalentMenuFillsTheMembersEnergyByItsOwnData()
	{
		AppData a = NewGame();
		data.Character hayate = a.characters_[1];
		hayate.energy_ = 10;
		a.store_.Add(a.itemData_[3], 1);
		OpenTalent(2);
		Assert.Contains("栄養ドリンクを使います", Game.Screen());
		Game.Do("key Return", "wait 2");
		// Item 3's first data value is a percent of the maximum energy, and integer division
		// truncates: with a maximum of 100 and a value of 30, 10 + 100 * 30 / 100 = 40.
		Assert.Equal(10 + hayate.GetEnergyMax() * a.itemData_[3].data_[0][0] / 100, hayate.energy_);
		Assert.Equal(0, a.itemData_[3].GetStock());
	}

	[Fact]
	public void GarageFitsAPartOnTheChosenCarAndShowsItInItsSpecsAndLeadsToTheCarShop()
	{
		AppData a = NewGame();
		// A new part from the first parts data, added to the store as stock to be fitted.
		game.Parts tyre = new game.Parts(a.partsData_[0], null);
		a.store_.Add(tyre, true);
		Game.Do("tap 40 470", "wait 2");
		Choose(3);
		// Top speed is 40 before fitting; fitting the tyre shows 42 (+2).
		Assert.Contains("最高速 40", Game.Screen());
		// The second button on the first row, which empties the slot, has no part to compose.
		Game.Do("key Return", "wait 2", "key E", "wait 2", "key DownArrow", "key Return", "wait 2");
		Assert.Same(tyre, a.garage_[0].parts_[0]);
		Assert.Empty(a.store_.stock_);
		Assert.Contains("最高速 42 (+2)", Game.Screen());
		// F3 leads from the garage to the car shop.
		Game.Do("key F3", "wait 2");
		Assert.Equal(SubForm.TYPE_CAR_SHOP, Assert.IsType<SubForm>(Game.Top()).type_);
	}

	[Fact]
	public void ResearchRaisesTheChosenTechnologyWithResearchDataOrRefuses()
	{
		AppData a = NewGame();
		Game.Do("tap 40 470", "wait 2");
		Choose(2);
		Assert.Contains("エンジン技術 Lv0", Game.Screen());
		Game.Do("key Return", "wait 2", "key Return", "wait 2");
		Assert.Contains("研究データが不足しています", Game.Screen());
		Game.Do("key Return", "wait 1");
		// 15 research data is enough for one level, which costs 10 and leaves 5.
		a.save_.ints[21] = 15;
		Game.Do("key Return", "wait 2");
		Assert.Equal(1, a.technologyData_[0].level_);
		Assert.Equal(5, a.save_.ints[21]);
	}

	[Fact]
	public void TechnologyUpgradePagesOnlyThroughOpenTechnologies()
	{
		AppData a = NewGame();
		a.save_.ints[21] = 30;
		Game.Do("tap 40 470", "wait 2");
		Choose(2);
		Game.Do("key Return", "wait 2", "key RightArrow", "wait 1");
		// Only one technology is open, so paging right stays on page 1 of 1.
		Assert.Contains("< 1/1 >", Game.Screen());
		Game.Do("key Return", "wait 2");
		Assert.Equal(new[] { 1, 0 }, new[] { a.technologyData_[0].level_, a.technologyData_[1].level_ });
		// Opened, 空力技術 is the next page and is raised.
		a.technologyData_[1].ChangeState(1);
		Game.Do("key Escape", "wait 2", "key Return", "wait 2", "key RightArrow", "key Return", "wait 2");
		Assert.Equal(1, a.technologyData_[1].level_);
	}

	[Fact]
	public void ItemDialogSellsForMedalsOnlyWhenThereAreEnoughAndHandsTheItemOver()
	{
		AppData a = NewGame();
		// value2_ 30 is the medal price and value1_ 2 the count: 50 medals added leave 20, and
		// item 3's stock becomes 2.
		SubForm dialog = new SubForm(SubForm.TYPE_DIALOG) { dialogExtension_ = new int[] { 3 }, value1_ = 2, value2_ = 30 };
		a.Push(dialog);
		Game.Do("wait 2", "key Return", "wait 2");
		Assert.Contains("GPメダルが不足しています", Game.Screen());
		Game.Do("key Return", "wait 2");
		Assert.Same(dialog, Game.Top());
		a.AddMedal(50, 0);
		Game.Do("key Return", "wait 2");
		Assert.Equal(20, a.GetMedal());
		Assert.Equal(SubForm.TYPE_WAIRO_GIFT, Assert.IsType<SubForm>(Game.Top()).type_);
		Assert.Equal(2, a.itemData_[3].GetStock());
		Assert.Contains("栄養ドリンク×2", Game.Screen());
	}

	/// <summary>The race menu's debug key (0) opens the debug form, whose list starts at its first row.</summary>
	private static DebugForm OpenDebug(AppData a)
	{
		SubForm menu = new SubForm(SubForm.TYPE_RACE_MENU) { list1_ = new int[] { 2, 3, 21, 32 }, list2_ = new int[] { 1, 1, 1, 0 } };
		a.Push(menu);
		Game.Do("wait 2", "key Alpha0", "wait 2");
		return Assert.IsType<DebugForm>(Game.Top());
	}

	[Fact]
	public void DebugRowsChangeTimeAndMoneyAndShowThem()
	{
		AppData a = NewGame();
		OpenDebug(a);
		// lngs[3] is the clock offset in milliseconds. RightArrow adds an hour (3600000) on the
		// first row and a day (86400000) on the second; on the third row it raises money from
		// 300000 to 400000.
		long offset = a.save_.lngs[3];
		Game.Do("key RightArrow", "wait 1");
		Assert.Equal(offset + 3600000L, a.save_.lngs[3]);
		Game.Do("key DownArrow", "key RightArrow", "wait 1");
		Assert.Equal(offset + 3600000L + 86400000L, a.save_.lngs[3]);
		Game.Do("key DownArrow", "key RightArrow", "wait 1");
		Assert.Equal(400000, a.save_.lngs[0]);
		Assert.Contains("120,38 400,000 G", Game.Screen());
		// Five LeftArrows end with no money left.
		Game.Do("key LeftArrow", "key LeftArrow", "key LeftArrow", "key LeftArrow", "key LeftArrow", "wait 1");
		Assert.Equal(0, a.save_.lngs[0]);
	}

	[Fact]
	public void DebugAllRowOpensEveryCarAndReportsIt()
	{
		AppData a = NewGame();
		// At least one car must start closed, or the check after the all row would prove nothing.
		Assert.Contains(a.carData_, c => c != null && c.state_ == 0);
		OpenDebug(a);
		Choose(21);
		Assert.All(a.carData_.Where(c => c != null), c => Assert.Equal(1, c.state_));
		// The row's name, and the notice of what was done below the list.
		Assert.Equal(2, Game.Screen().Split('\n').Count(l => l.EndsWith(" 車種ALL")));
	}

	[Fact]
	public void CompensationCodeRowListsTheCodeOfEveryGift()
	{
		AppData a = NewGame();
		OpenDebug(a);
		// Row 60 of the debug list lists the compensation codes.
		Choose(60);
		string screen = Game.Screen();
		Assert.Contains("25,11 ガソリン", screen);
		// A gift's code is the value PackElements gives for a DataPack of that item.
		Assert.Contains("" + a.PackElements(new game.DataPack(a.itemData_[0])), screen);
	}

	[Fact]
	public void DeliveryRowsGiftReachesTheStoreOnTheGameScreenAndTheSuperExtensionWidensTheSite()
	{
		AppData a = NewGame();
		OpenDebug(a);
		Choose(34);
		// Until the game screen runs a frame after the menus are removed, the store stays empty.
		Assert.Empty(a.store_.GetList());
		Choose(6);
		a.RemoveAllMenuForms();
		Game.Do("wait 1", "tap 40 470");
		Assert.Equal(1, Assert.Single(a.store_.GetList()).Get<data.ItemData>().category_);
		Assert.Equal(6, a.mapFactory_.size_);
	}

	[Fact]
	public void TheStoreListsTheOrbsAndTheBananaThatDebugRowsAddToTheStock()
	{
		AppData a = NewGame();
		OpenDebug(a);
		// 17 DownArrows and a RightArrow change a debug row's value before Choose moves 31 rows
		// further down from there.
		Game.Do(Enumerable.Repeat("key DownArrow", 17).Append("key RightArrow").ToArray());
		Choose(31);
		a.Push(new SubForm(SubForm.TYPE_STORE));
		Game.Do("wait 2");
		Assert.Contains(" レッドオーブ", Game.Screen());
		Assert.Contains(" バナナ", Game.Screen());
	}

	[Fact]
	public void TheStatuesWinningRecordComesBackAfterARestart()
	{
		AppData a = NewGame();
		OpenDebug(a);
		// Row 55 records a winning record that the restart must bring back.
		Choose(55);
		Game.Current = Player.Start();
		a = AppData.GetInstance();
		Game.Do("wait 70", "key Return", "wait 1");
		game.CarRecord r = a.entryData_[9].winningRecord_;
		Assert.Equal(new object[] { "ベーシックセダン", a.garage_[0].GetData().id_, a.groups_[0].GetDriver().id_ }, new object[] { r.carName_, r.carDataId_, r.driver_ });
	}
}
