using System.Collections.Generic;
using data;

namespace game
{
	/// <summary>The team's store room: kits, parts and items waiting to be used.</summary>
	public class Store
	{
		public const int MAX = 100;

		public List<DataPack> stock_ = new List<DataPack>();

		public static Store GetInstance()
		{
			return main.AppData.GetInstance().store_;
		}

		public void Add(CarKit kit)
		{
			stock_.Add(new DataPack(kit));
		}

		/// <summary>Adds a part; isNew marks it as not seen yet.</summary>
		public void Add(Parts parts, bool isNew)
		{
			parts.new_ = isNew;
			stock_.Add(new DataPack(parts));
		}

		/// <summary>Adds to an item's stock, which is all that the store keeps of an item.</summary>
		public void Add(ItemData item, int count)
		{
			item.AddStock(count);
		}

		/// <summary>While adjusting is off the store may hold more than its room; turned on again, what is past the room is thrown away.</summary>
		public void SetAdjustEnable(bool on)
		{
			if (on && stock_.Count > MAX) {
				stock_.RemoveRange(MAX, stock_.Count - MAX);
			}
		}

		/// <summary>What the team holds: the kits and parts, then every item whose stock is above 0, counted by its stock.</summary>
		public List<DataPack> GetList()
		{
			List<DataPack> list = stock_.FindAll(p => p != null);
			foreach (ItemData item in main.AppData.GetInstance().itemData_) {
				if (item != null && item.GetStock() > 0) {
					list.Add(new DataPack(item) { num_ = item.GetStock() });
				}
			}
			return list;
		}

		public int GetTotal()
		{
			return GetList().Count;
		}

		public int GetMax()
		{
			return MAX;
		}
	}
}
