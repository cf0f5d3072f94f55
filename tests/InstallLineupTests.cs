/*
 * Drives the game through the Game harness and plugin stubs to check install-bonus records, the
 * once-a-day lineup, the ranking score sent at start-up and delivery of the push token. Record
 * writes a bonus record with StreamUtil in the field order BonusItem reads back. Tests queue that
 * record as Base64 text on BririlinPlugin.BonusReplies before the frames that start the game.
 * Assigning Player.Start() to Game.Current simulates a restart, so checks after it see only state
 * that survived the restart.
 */
using System;
using System.Threading;
using bririlin.unity.native;
using bririlin.unity.util;
using form;
using java.io;
using main;
using system.install.ui;
using Xunit;

public class InstallLineupTests
{
	/// <summary>An install bonus record: gid, medals, time, state, install data gid, then (gid, flag) pairs.</summary>
	private static byte[] Record(int gid, int value, int state, params int[] apps)
	{
		ByteArrayOutputStream os = new ByteArrayOutputStream();
		StreamUtil.WriteInt(os, gid);
		StreamUtil.WriteInt(os, value);
		// A fixed received time, which ABonusRecordReadsTheSameFromTextAndFromBytes reads back as
		// 1234567890123.
		StreamUtil.WriteLong(os, 1234567890123L);
		StreamUtil.WriteInt(os, state);
		StreamUtil.WriteInt(os, 5);
		// The pair count is half the values passed, so apps must hold an even number of values:
		// (11, 1, 12, 0) writes 2 and then those four ints in order.
		StreamUtil.WriteInt(os, apps.Length / 2);
		foreach (int a in apps) {
			StreamUtil.WriteInt(os, a);
		}
		return os.ToByteArray();
	}

	[Fact]
	public void AnInstallBonusPaysItsCappedMedalsOnceAndIsRefusedAfterARestart()
	{
		// 12000 medals are asked so the cap shows: the notice's value and the balance are both
		// 9999.
		string reply = Convert.ToBase64String(Record(7, 12000, 0));
		Game.Start();
		BririlinPlugin.BonusReplies.Clear();
		BririlinPlugin.BonusReplies.Enqueue(new[] { "0", "OK", reply });
		Game.Do("wait 70", "key Return", "wait 1");
		SubForm notice = Assert.IsType<SubForm>(Game.Top());
		Assert.Equal(164, notice.type_);
		Assert.Equal(9999, notice.value1_);
		Assert.Equal(9999, AppData.GetInstance().GetMedal());
		Game.Do("wait 30");
		Assert.Contains("ＧＰメダル9999枚", Game.Screen());
		Assert.Contains("無事に", Game.Screen());

		// The restart replays the same record; the test expects it refused, with the game screen
		// on top and the balance still 9999.
		Game.Current = Player.Start();
		BririlinPlugin.BonusReplies.Enqueue(new[] { "0", "OK", reply });
		Game.Do("wait 70", "key Return", "wait 1");
		Assert.IsType<GameForm>(Game.Top());
		Assert.Equal(9999, AppData.GetInstance().GetMedal());
		Assert.Contains("受け取り済み", Game.Screen());
	}

	[Fact]
	public void AnUnreadableBonusRecordIsABadResponse()
	{
		// Five bytes can't hold the 28 that any record built by Record takes, so the flow must
		// report IBHELPER_BAD_RESPONSE and pass a null bonus.
		BririlinPlugin.BonusReplies.Enqueue(new[] { "0", "OK", Convert.ToBase64String(new byte[] { 0, 0, 0, 7, 0 }) });
		IbResult got = null;
		// got is read right after this call, so the test needs the callback to have run before
		// LaunchBonusFlow returns; otherwise got is null and the next line throws.
		new IbHelper().LaunchBonusFlow(IbHelper.INTENT_ACTION_INSTALL_BONUS, 1, (r, b) => { got = r; Assert.Null(b); }, null);
		Assert.Equal(IbHelper.IBHELPER_BAD_RESPONSE, got.GetResponse());
	}

	[Fact]
	public void ABonusRecordReadsTheSameFromTextAndFromBytes()
	{
		// gid 3, 40 medals, state 1, and the pairs (11, 1) and (12, 0).
		byte[] record = Record(3, 40, 1, 11, 1, 12, 0);
		// The byte and Base64 constructors must yield identical fields.
		foreach (BonusItem b in new[] { new BonusItem(record), new BonusItem(Convert.ToBase64String(record)) }) {
			Assert.Equal(new long[] { 3, 40, 1234567890123L, 1, 5 }, new long[] { b.GetGid(), b.GetBonusValue(), b.GetReceivedTimeMillis(), b.GetState(), b.GetInstallDataGid() });
			Assert.Equal(2, b.gameAppliStateList_.Size());
			Assert.Equal(12, b.gameAppliStateList_.ElementAt(1).gid_);
			Assert.Equal(1, b.gameAppliStateList_.ElementAt(0).flag_);
		}
	}

	[Fact]
	public void TheLineupShowsOnceADayAcrossARestart()
	{
		Game.Start();
		// LineupShown is a static counter that other tests may already have raised, so it is read
		// here as a baseline.
		int shown = BririlinPlugin.LineupShown;
		Game.Do("wait 70");
		Assert.Equal(shown + 1, BririlinPlugin.LineupShown);
		// After the restart on the same day the count must stay at baseline plus one.
		Game.Current = Player.Start();
		Game.Do("wait 70");
		Assert.Equal(shown + 1, BririlinPlugin.LineupShown);
	}

	[Fact]
	public void TheRankingGetsTheSavedPlayPointsAtEachStart()
	{
		Game.Start();
		foreach (long points in new long[] { 4321, 55 }) {
			Game.Do("wait 70");
			// The points are written into the system save just before each restart, so the ranking
			// must get 4321 and then 55.
			AppData.GetInstance().sysSave_.lngs[0] = points;
			Game.Current = Player.Start();
			Assert.Equal(points, LobiPlugin.Scores[system.lobi.MyLobi.RANKING_NUMBER_PLAY_POINT]);
		}
	}

	[Fact]
	public void ThePushTokenReachesTheDeviceAndTapjoy()
	{
		// A fresh random token, so a value left by an earlier test can't end the wait.
		string token = Guid.NewGuid().ToString("N");
		Firebase.Messaging.FirebaseMessaging.Token = token;
		Game.Start();
		// The token comes on a worker thread, to the device first and to Tapjoy next: both are awaited.
		for (int i = 0; i < 500 && (BririlinPlugin.GcmRegistrationId != token || TapjoyUnity.Tapjoy.DeviceToken != token); i++) {
			Game.Do("wait 1");
			Thread.Sleep(10);
		}
		Assert.Equal(token, BririlinPlugin.GcmRegistrationId);
		Assert.Equal(token, TapjoyUnity.Tapjoy.DeviceToken);
	}
}
