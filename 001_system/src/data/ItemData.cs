using java.io;

namespace data
{
	/// <summary>An item: its stock, shop sale period and use.</summary>
	public class ItemData : TableData
	{
		public string explain_;
		public int icon_;
		public int category_;
		public int stock_;
		/// <summary>On whom it is used: 0 a member, 2 a driver, 1 nobody; -1 it is not used (an item that only counts).</summary>
		public int useType_;
		public long useTime_;
		/// <summary>Its shop price: money in the item shop, medals in the treasure shop.</summary>
		public int price_;
		/// <summary>The billing item that sells it, -1 none.</summary>
		public int productId_ = -1;
		public int saleShop_ = -1;
		public int saleNum_;
		public long saleStart_ = -1;
		public long saleStartDate_ = -1;
		public long saleLastDate_;
		public bool shopNew_;
		public bool read_;
		public int[][] data_ = new int[0][];
		public int[][] execsScript_ = new int[0][];
		/// <summary>What the item, sold as a pack in the store, gives besides its medals.</summary>
		public game.DataPack[] billingGift_ = new game.DataPack[0];

		public game.DataPack[] GetBillingGift()
		{
			return billingGift_;
		}

		/// <summary>Puts count more on sale in its shop; isNew marks it new there.</summary>
		public void AddShopSale(bool isNew, int count)
		{
			saleNum_ += count;
			shopNew_ = isNew;
			ChangeState(1);
		}

		public int GetStock()
		{
			return stock_;
		}

		public void AddStock(int n)
		{
			stock_ = main.AppData.ClampMax(stock_ + n, int.MaxValue - 1);
		}

		public void SubStock(int n)
		{
			stock_ = main.AppData.ClampMin(stock_ - n, 0);
		}

		public string GetExplain()
		{
			return explain_;
		}

		public int GetIcon()
		{
			return icon_;
		}

		public string GetNumText(int n)
		{
			return "×" + n;
		}

		/// <summary>Whether it is used from the store.</summary>
		public bool IsUsable()
		{
			return useType_ != -1;
		}

		public override void Write(OutputStream os)
		{
			base.Write(os);
			main.SaveData.WriteInts(os, new int[] { stock_, saleNum_, shopNew_ ? 1 : 0 });
		}

		public override void Read(InputStream s)
		{
			base.Read(s);
			int[] v = main.SaveData.ReadInts(s);
			stock_ = v[0];
			saleNum_ = v[1];
			shopNew_ = v[2] != 0;
		}

		/// <summary>Whether the game clock is in its sale period (a start of -1 is always on sale until the last date; a last date of 0 never ends).</summary>
		public bool CheckSalesPeriod()
		{
			return InPeriod(saleStartDate_, saleLastDate_);
		}
	}
}
