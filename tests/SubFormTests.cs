/*
 * Opens single SubForms directly on a started game and drives them with keys to check shops,
 * buy-back, store, dialogs and billing against AppData's money, medals, stock and garage. Open
 * pushes the form and runs two frames so that it is shown and takes input before the test's keys.
 * Money is save_.lngs[0], and a new game starts it at 300000.
 */
using bririlin.unity.ui;
using form;
using game;
using main;
using Xunit;

public class SubFormTests
{
	private static AppData NewGame()
	{
		Game.Start();
		Game.Do("wait 70", "key Return", "wait 1");
		return AppData.GetInstance();
	}

	private static SubForm Open(SubForm f)
	{
		AppData.GetInstance().Push(f);
		Game.Do("wait 2");
		return f;
	}

	[Fact]
	public void CarShopSellsACarIntoTheGarageWithItsKitAndRefusesOneBeyondTheMoneyOrTheGarage()
	{
		AppData a = NewGame();
		Open(new SubForm(SubForm.TYPE_CAR_SHOP));
		Assert.Contains("ベーシックセダン", Game.Screen());
		Game.Do("key Return", "wait 1", "key Return", "wait 2");
		// 300000 less the car's price leaves 100000, so the car costs 200000.
		Assert.Equal(100000, a.save_.lngs[0]);
		Car car = a.garage_[1];
		// The car's kit goes into store stock, tied to the new car.
		Assert.Same(car, Assert.Single(a.store_.stock_).Get<CarKit>().GetCar());
		Assert.Equal("ベーシックセダン", car.GetData().name_);
		Assert.Equal(new[] { 0, 100 }, new[] { car.state_, car.durability_ });
		Game.Do("key DownArrow", "key Return", "wait 1", "key Return", "wait 2");
		Assert.Contains("お金が足りません", Game.Screen());
		Assert.Equal(100000, a.save_.lngs[0]);
		Assert.Single(a.store_.stock_);
		// The garage holds a car for each crew and two more.
		a.garage_.Add(car);
		// With three cars in the garage a fourth purchase is refused, and money and garage stay
		// unchanged.
		Game.Do("key Return", "wait 1", "key UpArrow", "key Return", "wait 1", "key Return", "wait 2");
		Assert.Contains("ガレージがいっぱいです", Game.Screen());
		Assert.Equal(100000, a.save_.lngs[0]);
		Assert.Equal(3, a.garage_.Count);
	}

	[Fact]
	public void BuyBackPaysHalfForAPartAndKeepsALockedOne()
	{
		AppData a = NewGame();
		Parts locked = new Parts(a.partsData_[1], null);
		locked.lock_ = true;
		a.store_.Add(new Parts(a.partsData_[0], null), true);
		a.store_.Add(locked, true);
		Open(new SubForm(95));
		Game.Do("key RightArrow", "wait 1", "key Return", "wait 1", "key Return", "wait 2");
		// Half the first part's price, 15000, is paid; the locked part stays.
		Assert.Equal(300000 + 15000, a.save_.lngs[0]);
		Assert.Same(locked, Assert.Single(a.store_.stock_).Get<Parts>());
		Game.Do("key Return", "wait 1", "key Return", "wait 2");
		Assert.Contains("ロックされています", Game.Screen());
		Assert.Single(a.store_.stock_);
	}

	[Fact]
	public void BuyBackListsOnlyTheItemsItBuysPaysHalfForOneAndCountsTheStockLeft()
	{
		AppData a = NewGame();
		a.store_.Add(a.itemData_[2], 5);
		a.store_.Add(a.itemData_[0], 2);
		Open(new SubForm(95));
		Game.Do("key RightArrow", "wait 1", "key RightArrow", "wait 1");
		Assert.DoesNotContain("ＧＰメダル", Game.Screen());
		// Item 0 is listed with a count of 2.
		Assert.Contains("180,190 ×2", Game.Screen());
		Game.Do("key Return", "wait 1", "key Return", "wait 2");
		// Half of item 0's price, 250, is paid, and the listed count drops to 1.
		Assert.Equal(300000 + 250, a.save_.lngs[0]);
		Assert.Equal(1, a.itemData_[0].GetStock());
		Assert.Contains("180,190 ×1", Game.Screen());
	}

	[Fact]
	public void TheItemShopShowsTheStockLeftAfterASaleInTheBuyBack()
	{
		AppData a = NewGame();
		a.store_.Add(a.itemData_[0], 3);
		SubForm shop = Open(new SubForm(SubForm.TYPE_ITEM_SHOP));
		// Sells one of three from the shop's buy-back and escapes back to the shop, which must
		// then show 2 left.
		Game.Do("key UpArrow", "key Return", "wait 2", "key RightArrow", "wait 1", "key RightArrow", "wait 1", "key Return", "wait 1", "key Return", "wait 2", "key Escape", "wait 2");
		Assert.Same(shop, Game.Top());
		Assert.Contains("×2", Game.Screen());
	}

	[Fact]
	public void ALimitedSaleRunsOut()
	{
		AppData a = NewGame();
		// A limited sale of one: the second purchase finds it sold out, so stock is 1 and money is
		// 10000 down only once.
		a.itemData_[92].AddShopSale(true, 1);
		Open(new SubForm(SubForm.TYPE_ITEM_SHOP));
		Game.Do("key DownArrow", "key DownArrow", "key Return", "wait 1", "key Return", "wait 2");
		Game.Do("key Return", "wait 1", "key Return", "wait 2");
		Assert.Contains("売り切れ", Game.Screen());
		Assert.Equal(1, a.itemData_[92].GetStock());
		Assert.Equal(300000 - 10000, a.save_.lngs[0]);
	}

	[Fact]
	public void TreasureShopTakesMedalsOnlyWhenThereAreEnough()
	{
		AppData a = NewGame();
		Open(new SubForm(SubForm.TYPE_TREASURE_SHOP));
		Game.Do("key Return", "wait 1", "key Return", "wait 2");
		Assert.Contains("メダルが足りません", Game.Screen());
		Game.Do("key Return", "wait 1");
		// 7 medals cover the price, which leaves 2.
		a.AddMedal(7, 0);
		Game.Do("key Return", "wait 1", "key Return", "wait 2");
		Assert.Equal(2, a.GetMedal());
		Assert.Equal(1, a.itemData_[3].GetStock());
	}

	[Fact]
	public void StoreUsesAnItemAndShowsTheStockLeft()
	{
		AppData a = NewGame();
		a.store_.Add(a.itemData_[0], 3);
		Open(new SubForm(SubForm.TYPE_STORE));
		Game.Do("key E", "wait 2");
		Assert.Contains("ガソリンを使います", Game.Screen());
		Game.Do("key Return", "wait 2");
		// One gasoline brings fuel to 50 and leaves 2 in stock.
		Assert.Equal(50, a.GetFuel());
		Assert.Equal(2, a.itemData_[0].GetStock());
		Assert.Equal(SubForm.TYPE_STORE, Assert.IsType<SubForm>(Game.Top()).type_);
		Assert.Contains("×2", Game.Screen());
	}

	[Theory]
	[InlineData("key Return", 0)]
	[InlineData("key RightArrow|key Return", 1)]
	[InlineData("key Escape", -1)]
	public void ADialogsAnswerReachesItsResult(string commands, int expected)
	{
		NewGame();
		SubForm d = Open(SubForm.MakeDialog("?", SubForm.BUTTONSTR_HAI_IIE));
		Game.Do(commands.Split('|'));
		Game.Do("wait 1");
		Assert.False(d.IsAlive());
		Assert.Equal(expected, d.result_);
	}

	[Fact]
	public void FrameMenuReturnsTheChosenRowsItemAndWhetherItIsEnabled()
	{
		NewGame();
		SubForm m = Open(new SubForm(4));
		m.list1_ = new[] { 5, 9 };
		m.list2_ = new[] { 1, 0 };
		// A key pressed on Canvas with no frame run gives no choice yet; after one frame, A
		// decides the second row, giving item 9 and flag 0.
		Canvas.GetInstance().PressKey(KeyCode.DOWN);
		Assert.Null(m.FrameMenu());
		Game.Do("wait 1");
		Canvas.GetInstance().PressKey(KeyCode.A);
		Assert.Equal(new[] { 9, 0 }, m.FrameMenu());
	}

	[Fact]
	public void APurchaseWithNoticeIsDeliveredByItsReportAndAShopPurchaseTheStoreCancelsIsRefused()
	{
		AppData a = NewGame();
		system.billing.MyBilling b = system.billing.MyBilling.GetInstance();
		// A provision task for billing item 30 with notice on, applied at once.
		b.AddApplyTask(new system.billing.ui.ApplyTask(b.GetItem(30), system.billing.ui.ApplyTask.TYPE_PROVISION, true));
		b.UpdateApplyTask(true);
		Game.Do("wait 60");
		Assert.Equal(SubForm.TYPE_RECEIVED_MARKET, Assert.IsType<SubForm>(Game.Top()).type_);
		Assert.Equal(500, a.GetMedal());
		Assert.Contains("報告", Game.Screen());
		Game.Do("key Return", "wait 1");
		Assert.Same(a.frmGame_, Game.Top());
		Open(new SubForm(SubForm.TYPE_TREASURE_SHOP));
		// The store cancels this purchase, so the medals stay at 500.
		Game.Do("key DownArrow", "key Return", "wait 1", "key Return", "wait 3");
		Assert.Contains("購入できませんでした", Game.Screen());
		Assert.Equal(500, a.GetMedal());
	}

	[Fact]
	public void LicenceAcquireGrantsTheLicenceItShows()
	{
		AppData a = NewGame();
		Open(new SubForm(SubForm.TYPE_LICENSE_ACQUIRE) { license_ = a.licenseData_[1] });
		// Merely opening the form sets licence 1's state to 2.
		Assert.Contains("国内A級", Game.Screen());
		Assert.Equal(2, a.licenseData_[1].state_);
	}
}
