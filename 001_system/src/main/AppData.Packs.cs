using data;
using game;

namespace main
{
	/// <summary>
	/// Packed element codes (gifts, compensation codes, rank bonus sales): type × 1000000 + id ×
	/// 100 + grade (parts, kits) or count (items, 1-99).
	/// </summary>
	public partial class AppData
	{
		public int PackElements(DataPack pack)
		{
			int id = 0;
			int extra = 0;
			if (pack.type_ == DataPack.TYPE_PARTS) {
				Parts p = pack.Get<Parts>();
				id = p.modelId_;
				extra = p.grade_;
			} else if (pack.type_ == DataPack.TYPE_CARKIT) {
				Car car = pack.Get<CarKit>().GetCar();
				id = car.GetData().id_;
				extra = car.grade_;
			} else if (pack.type_ == DataPack.TYPE_ITEM) {
				id = pack.Get<ItemData>().id_;
				extra = ClampMax(pack.num_, 99);
			}
			return pack.type_ * 1000000 + id * 100 + extra;
		}

		/// <summary>The pack a code stands for, or null when it names nothing.</summary>
		public DataPack UnpackElements(int packedId)
		{
			int type = packedId / 1000000;
			int id = packedId / 100 % 10000;
			int extra = packedId % 100;
			if (type == DataPack.TYPE_PARTS && id < partsData_.Length && partsData_[id] != null) {
				Parts p = new Parts(partsData_[id], null);
				p.SetGrade(extra);
				return new DataPack(p);
			}
			if (type == DataPack.TYPE_CARKIT && id < carData_.Length && carData_[id] != null) {
				return new DataPack(new CarKit(new Car(0, 0, id, extra)));
			}
			if (type == DataPack.TYPE_ITEM && id < itemData_.Length && itemData_[id] != null) {
				DataPack pack = new DataPack(itemData_[id]);
				pack.num_ = ClampMin(extra, 1);
				return pack;
			}
			return null;
		}
	}
}
