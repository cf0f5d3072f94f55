using System;
using System.Threading;
using bririlin.unity.native;
using main;
using system.billing;
using system.billing.ui;
using Xunit;

public class BillingTests
{
	/// <summary>
	/// Plays 70 frames and a Return after the start, the same opening the other tests use, then
	/// hands back the MyBilling instance as it stands after that.
	/// </summary>
	private static MyBilling NewGame()
	{
		Game.Start();
		Game.Do("wait 70", "key Return", "wait 1");
		return MyBilling.GetInstance();
	}

	[Fact]
	public void AStorePurchaseWithoutTheStoresSignatureIsRefusedAndNothingIsProvisioned()
	{
		// The plug-in's owned list is static and outlives the test, so the finally block consumes
		// this purchase again by its token t1.
		BillingPlugin.AddPurchase("{\"orderId\":\"1\",\"productId\":\"medal_240_case0\",\"purchaseToken\":\"t1\"}", Convert.ToBase64String(new byte[256]));
		try {
			MyBilling b = NewGame();
			b.UpdateBillingItems(false);
			b.RegistApplyTask(true);
			b.UpdateApplyTask(true);
			Game.Do("wait 5");
			Assert.False(b.CheckNextConsume());
			Assert.Null(b.GetItem(10).GetPurchase());
			Assert.Equal(0, AppData.GetInstance().GetMedal());
			// The refused purchase is neither consumed nor provisioned: it is still the plug-in's
			// single owned purchase.
			Assert.Single(BillingPlugin.QueryPurchases());
		} finally {
			BillingPlugin.Consume("t1");
		}
	}

	[Fact]
	public void AShopPurchaseEndsCancelledByTheStore()
	{
		MyBilling b = NewGame();
		// The plug-in's purchase flow always answers cancelled, so StartPurchase gives false and
		// no medals arrive.
		Assert.False(b.StartPurchase(b.GetItem(11)));
		Assert.False(b.CheckNextConsume());
		Assert.Equal(0, AppData.GetInstance().GetMedal());
	}

	[Fact]
	public void QueuedTasksProvisionMedalsWithTheirExtraBonusAndPackMedalsAndPackGiftsAndEndThePacksSale()
	{
		MyBilling b = NewGame();
		AppData ad = AppData.GetInstance();
		b.AddApplyTask(new ApplyTask("medal_240x60_case0") { notice_ = false });
		b.AddApplyTask(new ApplyTask(b.GetItem(30), ApplyTask.TYPE_PROVISION, false));
		b.AddApplyTask(new ApplyTask(b.GetItem(32), ApplyTask.TYPE_PROVISION, false));
		b.UpdateApplyTask(true);
		// 240 and its extra 60 come from the first task's product id; 100, 400 and 120 are what
		// items 30 and 32 are expected to add, 920 in all.
		Assert.Equal(240 + 60 + 100 + 400 + 120, ad.GetMedal());
		// A saleNum_ of 0 on entries 6 and 7 is how the test sees the packs' sale ended.
		Assert.Equal(new[] { 0, 0 }, new[] { ad.itemData_[6].saleNum_, ad.itemData_[7].saleNum_ });
		Assert.Equal(3, ad.itemData_[3].GetStock());
		Assert.Contains(ad.store_.GetList(), p => p.Get<data.ItemData>() == ad.itemData_[3]);
		ad.Push(new form.SubForm(form.SubForm.TYPE_MARKET_RIREKI));
		Game.Do("wait 2");
		Assert.Contains("季節の得々ﾊﾟｯｸ", Game.Screen());
		// Player.Start builds a new game from the save, so these sale counts are the ones that
		// were stored.
		Game.Current = Player.Start();
		Game.Do("wait 70", "key Return", "wait 1");
		ad = AppData.GetInstance();
		Assert.Equal(new[] { 0, 0, 99 }, new[] { ad.itemData_[6].saleNum_, ad.itemData_[7].saleNum_, ad.itemData_[4].saleNum_ });
	}

	[Fact]
	public void AGiftWithATabShowsItsTalkAndOneWithAnAtBecomesACompensation()
	{
		MyBilling b = NewGame();
		b.AddApplyTask(new ApplyTask("0\tお届けものです"));
		b.AddApplyTask(new ApplyTask("@event 5"));
		// Run with false, neither task is carried out yet; the two runs with true, each followed
		// by frames, deliver both.
		b.UpdateApplyTask(false);
		Assert.Empty(AppData.GetInstance().compensations_);
		b.UpdateApplyTask(true);
		Game.Do("wait 2");
		b.UpdateApplyTask(true);
		Game.Do("wait 2");
		Assert.Equal(new[] { "event 5" }, AppData.GetInstance().compensations_);
		Assert.Contains("お届けものです", Game.Screen());
	}

	[Fact]
	public void TheAdItemNoLongerOwnedIsCancelledAndTheOrientationValueComesBack()
	{
		MyBilling b = NewGame();
		b.AddApplyTask(new ApplyTask(b.GetItem(0), ApplyTask.TYPE_PROVISION, false));
		b.UpdateApplyTask(false);
		// The value at 0xB0000 reads -1 while the ad item is provisioned, and 0 once
		// RegistApplyTask(false) has cancelled it.
		Assert.Equal(-1, Game.Top().GetTouchValue(0xB0000, 0));
		b.RegistApplyTask(false);
		b.UpdateApplyTask(false);
		Assert.False(b.GetItem(0).CheckProvision(true));
		Assert.Equal(0, Game.Top().GetTouchValue(0xB0000, 0));
		Game.Current = Player.Start();
		// After the restart the system save's ints[0] is still 0, so the cancel was saved.
		Assert.Equal(0, AppData.GetInstance().sysSave_.ints[0]);
	}

	[Fact]
	public void QueuedTasksAndItemsComeBackFromTheSavesAndRunInTheContinuedGame()
	{
		MyBilling b = NewGame();
		b.AddApplyTask(new ApplyTask(b.GetItem(11), ApplyTask.TYPE_PROVISION, true));
		b.AddApplyTask(new ApplyTask("@event 7"));
		b.GetItem(20).SetProvision(true);
		b.GetItem(0).On(BillingItem.FLAG_NEW);
		// Saves the queued tasks and the item flags before the restart, which the asserts below
		// read back.
		AppData.GetInstance().SaveGame(false, true);
		Game.Current = Player.Start();
		Game.WaitForStartUp();
		b = MyBilling.GetInstance();
		Assert.True(b.GetItem(0).Check(BillingItem.FLAG_NEW));
		// Item 20's provision is only back after the opening's 70 frames and Return, not right
		// after the start.
		Assert.False(b.GetItem(20).CheckProvision(true));
		Game.Do("wait 70", "key Return", "wait 3");
		Assert.True(b.GetItem(20).CheckProvision(true));
		Assert.Same(b.GetItem(11), ((form.SubForm)Game.Top()).applyTask_.item_);
		b.UpdateApplyTask(true);
		Assert.Equal(new[] { "event 7" }, AppData.GetInstance().compensations_);
	}

	[Fact]
	public void APurchaseOfEveryProductIsProvisionedAndReported()
	{
		// Each purchase starts behind the store's signature check, as one it has verified.
		MyBilling b = NewGame();
		AppData a = AppData.GetInstance();
		BillingItem[] items = Array.FindAll(b.GetItems(), i => i != null);
		foreach (BillingItem item in items) {
			b.AddApplyTask(new ApplyTask(item, ApplyTask.TYPE_PROVISION, true));
		}
		// A task waits while a screen is opening: each is run once the one before is on screen.
		for (int i = 0; i < 100 && (Game.Top() != a.frmGame_ || Array.Exists(items, it => !it.CheckProvision(true))); i++) {
			// The loop is capped at 100 rounds, so a task that never finishes makes the asserts
			// fail instead of looping forever.
			b.UpdateApplyTask(true);
			Game.Do("wait 50", "key Return");
		}
		Assert.Same(a.frmGame_, Game.Top());
		// Every non-null item provisioned once: 14360 medals in all.
		Assert.Equal(240 + 700 + 1800 + 4000 + 6500 + 100 + 400 + 500 + 120, a.GetMedal());
	}

	[Fact]
	public void TheTreasureShopsStoreCheckRunsOnItsThreadAndDeliversAPurchaseNotArrived()
	{
		// The purchase waits behind the store's signature check, as one it has verified.
		MyBilling b = NewGame();
		b.AddApplyTask(new ApplyTask(b.GetItem(11), ApplyTask.TYPE_PROVISION, true));
		form.SubForm shop = new form.SubForm(form.SubForm.TYPE_TREASURE_SHOP);
		AppData.GetInstance().Push(shop);
		Game.Do("wait 2", "tap 164 360");
		Assert.NotEqual(0, shop.thState_);
		// The store check runs on another thread, so the loop waits with real sleeps while
		// thState_ stays 1, for at most 500 rounds.
		for (int i = 0; i < 500 && shop.thState_ == 1; i++) {
			Game.Do("wait 1");
			Thread.Sleep(10);
		}
		Game.Do("wait 60");
		Assert.Equal(form.SubForm.TYPE_RECEIVED_MARKET, ((form.SubForm)Game.Top()).type_);
		// 700 medals, what item 11's purchase is expected to bring.
		Assert.Equal(700, AppData.GetInstance().GetMedal());
		Game.Do("key Return", "wait 2");
		Assert.Contains("購入の確認が終わりました", Game.Screen());
	}

	[Fact]
	public void MedalsSpentComeOffTheBoughtSetsFirst()
	{
		MyBilling b = NewGame();
		AppData a = AppData.GetInstance();
		a.AddMedal(240, b.GetItem(10));
		a.AddMedal(60, 0);
		a.Push(new form.SubForm(form.SubForm.TYPE_TREASURE_SHOP));
		Game.Do("wait 2", "key Return", "wait 1", "key Return", "wait 2");
		// The shop spends 5 medals, which come off the 240 bought with item 10: 235 paid remain
		// and the 60 free ones are untouched.
		Assert.Equal(new[] { 235, 60 }, new[] { system.coin.MyCoin.GetInstance().GetPayCoin(), system.coin.MyCoin.GetInstance().GetFreeCoin() });
		a.Push(new form.SubForm(form.SubForm.TYPE_MARKET_RIREKI));
		Game.Do("wait 2");
		Assert.Contains("残り 235枚", Game.Screen());
	}
}
