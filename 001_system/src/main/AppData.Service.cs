using System.Collections.Generic;
using data;
using system.billing.ui;

namespace main
{
	/// <summary>What the store and the service hand the game: medals bought, the items sold as products, compensation codes.</summary>
	public partial class AppData
	{
		/// <summary>The coin log's code for medals bought.</summary>
		private const int MEDAL_BOUGHT = 1;

		/// <summary>Compensation scripts received as gifts, waiting for their screen.</summary>
		public List<string> compensations_ = new List<string>();

		/// <summary>Medals of a store product; a gift code's have no item, and their set is kept under -1.</summary>
		public void AddMedal(int count, BillingItem item)
		{
			AddMedal(count, MEDAL_BOUGHT);
			system.coin.MyCoin.GetInstance().AddCoinSet(item == null ? -1 : item.GetId(), count, GetTimeMillis());
		}

		/// <summary>The item sold as the store product with this id, or null.</summary>
		public ItemData SearchProductItem(string productId)
		{
			BillingItem[] items = BillingManager.GetInstance().GetItems();
			foreach (ItemData d in itemData_) {
				if (d != null && d.productId_ >= 0 && d.productId_ < items.Length && items[d.productId_] != null && items[d.productId_].GetProductId() == productId) {
					return d;
				}
			}
			return null;
		}
	}
}
