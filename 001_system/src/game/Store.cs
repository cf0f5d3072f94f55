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

		/// <summary>Adds to an item's stock; an item gets one stock entry, whatever its count.</summary>
		public void Add(ItemData item, int count)
		{
			if (item.GetStock() <= 0 && stock_.Find(p => p != null && p.Get<ItemData>() == item) == null) {
				stock_.Add(new DataPack(item));
			}
			item.AddStock(count);
		}

		/// <summary>While adjusting is off the store may hold more than its room; turned on again, what is past the room is thrown away.</summary>
		public void SetAdjustEnable(bool on)
		{
			if (on && stock_.Count > MAX) {
				stock_.RemoveRange(MAX, stock_.Count - MAX);
			}
		}

		public int GetTotal()
		{
			return stock_.FindAll(p => p != null).Count;
		}

		public int GetMax()
		{
			return MAX;
		}
	}
}
