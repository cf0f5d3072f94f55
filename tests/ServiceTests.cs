/*
 * Checks BririlinService and the friend, coin and billing singletons against the test server
 * behind Player.Server, searching its GetRequests log for the query strings that each action
 * sends. Regist clears the user id and registers a name, so each call yields a new player id.
 * WaitFor runs frames with short sleeps for work done on the service's worker thread. Restarts
 * through Player.Start() check what the system save brings back. The request log is shared across
 * tests, so checks filter it by friend id or count from a baseline.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using bririlin.common.cfg;
using bririlin.unity.util;
using game.multiplay;
using java.io;
using main;
using system;
using system.billing;
using system.coin;
using system.friend;
using Xunit;

public class ServiceTests
{
	private static BririlinService StartNewGame()
	{
		Game.Start();
		Game.Do("wait 70", "key Return", "wait 1");
		return BririlinService.GetInstance();
	}

	/// <summary>Registers a new player on the server, as the friend screen does.</summary>
	private static int Regist(string name)
	{
		// With the user id cleared, the registration creates a new player instead of reusing the
		// current one, and the id the server assigns is read back.
		BririlinService.GetInstance().SetUserId(0);
		MyFriend.GetInstance().CgiRegistFriend(name, 3);
		return BririlinService.GetInstance().GetUserIdInt();
	}

	/// <summary>Runs frames, giving the service's worker time, until done holds.</summary>
	private static void WaitFor(Func<bool> done)
	{
		// At most 500 rounds of one frame and 10 ms; the final assert fails the test if done never
		// held.
		for (int i = 0; i < 500 && !done(); i++) {
			Game.Do("wait 1");
			Thread.Sleep(10);
		}
		Assert.True(done());
	}

	[Fact]
	public void StartUpWithoutAUserIdChecksTheVersionAndSendsNothingElse()
	{
		// Player.Server is null before the first start, so the baseline is 0 then.
		int before = Player.Server == null ? 0 : Player.Server.GetRequests().Length;
		StartNewGame();
		AppData.GetInstance().AutoSave();
		// Only requests made after the baseline that carry friend id 0 are checked.
		string[] sent = Player.Server.GetRequests().Skip(before).Where(r => r.Contains("friendid=0")).ToArray();
		Assert.Contains("version.php?friendid=0", sent);
		Assert.All(sent, r => Assert.StartsWith("version.php", r));
	}

	[Fact]
	public void SystemAndGameBlocksComeBackAfterARestartAndStartUpRegistersThePlayer()
	{
		BririlinService s = StartNewGame();
		int id = Regist("Team A");
		AppData.GetInstance().AddMedal(30, 0);
		// The second grant is tied to billing item 10, which comes back as coin ItemId 10, and the
		// log's running totals are 30 and then 30 + 240 = 270.
		AppData.GetInstance().AddMedal(240, system.billing.MyBilling.GetInstance().GetItems()[10]);
		Game.Current = Player.Start();
		s = BririlinService.GetInstance();
		Assert.Equal(id, s.GetUserIdInt());
		Assert.Equal("Team A", MyFriend.GetInstance().friSave_.strs[0].Get());
		Assert.Equal(10, MyCoin.GetInstance().GetCoinList()[0].ItemId);
		// A registered player's start-up asks the server for a random friend list under its id.
		WaitFor(() => Array.Exists(Player.Server.GetRequests(), r => r.StartsWith("friend.php?mode=random&friendid=" + id + "&")));
		Game.Do("wait 70", "key Return", "wait 1");
		Assert.Equal(new[] { 30, 270 }, MyCoin.GetInstance().GetLog().ConvertAll(r => r.After.Get()));
		Assert.Contains(Player.Server.GetRequests(), r => r.StartsWith("coin_log.php?friendid=" + id));
	}

	[Fact]
	public void AStartUpSaveAfterTheProgramsEndLeavesTheSystemSaveItWroteLast()
	{
		BririlinService s = StartNewGame();
		int id = Regist("Team A");
		UnityEngine.GameObject.Quit();
		// The start-up's worker, back from the server after the end, saves the service it began with.
		s.Save();
		Game.Current = Player.Start();
		Assert.Equal(id, BririlinService.GetInstance().GetUserIdInt());
		Assert.Equal("Team A", MyFriend.GetInstance().friSave_.strs[0].Get());
	}

	[Fact]
	public void AnOlderSystemSaveWithoutTheInstallBlockStillReadsTheCoinBlock()
	{
		BririlinService s = StartNewGame();
		MyCoin.GetInstance().AddCoinSet(11, 700, 1000L);
		// The save is read as an int, the user id, then five length-prefixed blocks; the older
		// form is rebuilt without block 3.
		ByteArrayInputStream cur = new ByteArrayInputStream(s.Write());
		StreamUtil.ReadInt(cur);
		int userId = StreamUtil.ReadInt(cur);
		byte[][] blocks = new byte[5][];
		for (int i = 0; i < 5; i++) {
			blocks[i] = StreamUtil.Read(cur);
		}
		ByteArrayOutputStream old = new ByteArrayOutputStream();
		StreamUtil.WriteInt(old, 0);
		StreamUtil.WriteInt(old, userId);
		foreach (int i in new[] { 0, 1, 2, 4 }) {
			StreamUtil.Write(old, blocks[i]);
		}
		// The coin state is reset first, so the 700 checked afterwards can only come from Load.
		MyCoin.GetInstance().Init();
		s.Load(old.ToByteArray());
		Assert.Equal(700, MyCoin.GetInstance().GetCoinList()[0].Num.Get());
	}

	[Fact]
	public void ANewGameAsksTheNameAndTheWelcomeCallsThePlayerByIt()
	{
		StartNewGame();
		Game.Do("text Taro", "wait 2");
		Assert.Contains("ようこそ、Taroさん。", Game.Screen());
		Assert.Equal("Taro", AppData.GetInstance().save_.strs[0]);
	}

	[Fact]
	public void TheFriendRowRegistersThePlayerByTheNameAskedThenListsOtherPlayers()
	{
		BririlinService s = StartNewGame();
		Regist("Rival");
		// A cleared id makes the friend row ask for a name again.
		s.SetUserId(0);
		MenuTests.OpenSystemMenu();
		MenuTests.Choose(3);
		// An empty name registers nothing, so no user id is set.
		Game.Do("text", "wait 1");
		Assert.False(s.CheckUserId());
		Game.Do("tap 120 470", "wait 2");
		MenuTests.OpenSystemMenu();
		MenuTests.Choose(3);
		Game.Do("text Taro", "wait 2");
		Assert.True(s.CheckUserId());
		Assert.Equal("Taro", MyFriend.GetInstance().friSave_.strs[0].Get());
		Assert.Contains(MyFriend.GetInstance().friendList_.ElementAt(0).name_, Game.Screen());
	}

	[Fact]
	public void ANameConfirmedWhileTheStartUpRunsTopsTheFriendListUpOnce()
	{
		BririlinService s = StartNewGame();
		// Five other players, so each friend list can hold 5.
		for (int i = 0; i < 5; i++) {
			Regist("Rival");
		}
		for (int i = 0; i < 5; i++) {
			int id = Regist("Taro");
			s.SetUserId(0);
			MenuTests.OpenSystemMenu();
			MenuTests.Choose(3);
			// The start-up runs on its worker beside the frame that confirms the name, and sees the
			// user id as it does once the name's registration has given one.
			s.SetUserId(id);
			Thread worker = new Thread(s.OnStart);
			worker.Start();
			Game.Do("text Taro", "wait 1");
			worker.Join();
			// Both the start-up and the name confirmation could fetch the list, but exactly one
			// random request for this id is expected and the list holds 5.
			Assert.Single(Player.Server.GetRequests(), r => r.StartsWith("friend.php?mode=random&friendid=" + id + "&"));
			Assert.Equal(5, MyFriend.GetInstance().friendList_.Size());
			Game.Do("tap 120 470", "wait 2");
		}
	}

	[Fact]
	public void TheFriendListFetchedAtStartSurvivesAContinuedAndANewGame()
	{
		StartNewGame();
		Regist("Rival");
		int id = Regist("Taro");
		Game.Current = Player.Start();
		Func<java.util.Vector<MyFriend.Friend>> list = () => MyFriend.GetInstance().friendList_;
		// The expected size is the number of players registered before this one, id - 1, capped at
		// FRIEND_FREE_MAX; with id 8 and a cap of 5 it waits for 5.
		WaitFor(() => list().Size() == Math.Min(id - 1, MyFriend.GetInstance().FRIEND_FREE_MAX));
		int[] ids = list().ConvertAll(f => f.id_).ToArray();
		Game.Do("wait 70", "key Return", "wait 1");
		Assert.Equal(ids, list().ConvertAll(f => f.id_));
		MenuTests.OpenSystemMenu();
		// Back to title, then the title's second row.
		MenuTests.Choose(6);
		Game.Do("key DownArrow", "key Return", "wait 1");
		Assert.Equal(ids, list().ConvertAll(f => f.id_));
	}

	[Fact]
	public void TheFriendBonusScreenListsTheBonusTableWithASlotForEachOrb()
	{
		StartNewGame();
		Game.Do("tap 40 470", "wait 2");
		MenuTests.Choose(5);
		MenuTests.Choose(4);
		Assert.Contains("フレンドボーナス編集", Game.Screen());
		Assert.Contains("  2: 1.1", Game.Screen());
		Assert.Contains("  1.5", Game.Screen());
	}

	[Fact]
	public void ASaveSendsTheCoinLogAndTheStoresPurchaseToTheServerAsTheyAre()
	{
		StartNewGame();
		int id = Regist("Taro");
		// The store's purchase starts behind its signature check, as one it has verified.
		string json = "{\"orderId\":\"2\",\"productId\":\"medal_240_case0\",\"purchaseToken\":\"t2\"}";
		MyBilling.GetInstance().GetItem(10).SetPurchase(new system.billing.util.Purchase(json, "signature"));
		AppData.GetInstance().AddMedal(30, 0);
		AppData.GetInstance().AddMedal(30, 0);
		AppData.GetInstance().AutoSave();
		// Each of the two grants is logged with 30 in its second column.
		Assert.Equal(new long[] { 30, 30 }, Player.Server.GetCoinLog(id).ConvertAll(r => r[1]));
		byte[] sent = Assert.Single(Player.Server.GetPurchases(id));
		// The server holds the purchase's JSON exactly as the store gave it.
		Assert.Equal(json, StreamUtil.ReadString(new ByteArrayInputStream(sent)));
	}

	[Fact]
	public void ArenaLogsSentAgainstAPlayerAreListedFetchedAndClearedForThem()
	{
		BririlinService s = StartNewGame();
		int b = Regist("B");
		int a = Regist("A");
		// A sends an attack log against B.
		BattleLog log = new BattleLog(BattleLog.LogType.Attack) { vsFriendid_ = b, key_ = 7, myInfo_ = "A's team", result_ = 1, myScore_ = 10, vsScore_ = 4, data_ = new byte[] { 1, 2, 3 } };
		s.ConnectArenaLogInsert(log);
		// As A, nothing is listed: logs are listed for the player they were sent against.
		Assert.Empty(s.ConnectArenaLogList(0));
		s.SetUserId(b);
		BattleLog[] logs = s.ConnectArenaLogList(0);
		Assert.Single(logs);
		// Seen from B, the scores swap (4 and 10), and A's info becomes vsInfo_, marked new.
		Assert.Equal(new object[] { a, 7, 4, 10, "A's team", true }, new object[] { logs[0].vsFriendid_, logs[0].key_, logs[0].myScore_, logs[0].vsScore_, logs[0].vsInfo_, logs[0].new_ });
		Assert.Equal(new byte[] { 1, 2, 3 }, s.ConnectArenaLogData(logs[0]));
		s.ConnectArenaLogClear();
		Assert.Empty(s.ConnectArenaLogList(0));
		Assert.Null(s.ConnectArenaLogData(logs[0]));
	}

	[Fact]
	public void AnOutOfDateVersionAsksForTheUpdateOpensTheStoreAndEnds()
	{
		StartNewGame();
		Regist("C");
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		// One above the app's version makes the start-up's check ask for an update.
		Player.Server.LatestVersion = Config.APPLI_VERSION + 1;
		try {
			Game.Current = Player.Start();
			WaitFor(() => Game.Top() is form.SubForm);
			Game.Do("wait 1");
			Assert.Contains("ｱﾌﾟﾘのﾊﾞｰｼﾞｮﾝｱｯﾌﾟを行います", Game.Screen());
			// Output is captured only around the decide, to catch the browser line printed when
			// the store opens.
			Console.SetOut(printed);
			Game.Do("key Return");
			WaitFor(() => !Game.Current.IsRunning());
		} finally {
			Console.SetOut(console);
			// Restored in finally so later tests see the current version again.
			Player.Server.LatestVersion = Config.APPLI_VERSION;
		}
		Assert.Contains("[browser] market://details?id=jp.racingteam&", printed.ToString());
	}
}
