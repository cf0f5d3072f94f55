using bririlin.unity.util;
using data;
using java.io;

namespace game
{
	/// <summary>One thing of the game handed around as a unit (a gift, a stock entry, a shop row), with its type code and count.</summary>
	public class DataPack
	{
		// The callers show codes 1, 4, 6, 9 and 17; none shows the codes of characters and trainings.
		public const int TYPE_PARTS = 1;
		public const int TYPE_CHARACTER = 2;
		public const int TYPE_ITEM = 4;
		public const int TYPE_INT = 6;
		public const int TYPE_CARKIT = 9;
		public const int TYPE_TRAINING = 12;
		public const int TYPE_LIMITED_LOTTERY = 17;

		public int type_;
		public int num_ = 1;
		public int[] opt_;
		private object data_;

		public DataPack()
		{
		}

		public DataPack(object data)
		{
			data_ = data;
			if (data is Parts) type_ = TYPE_PARTS;
			else if (data is Character) type_ = TYPE_CHARACTER;
			else if (data is ItemData) type_ = TYPE_ITEM;
			else if (data is int) type_ = TYPE_INT;
			else if (data is CarKit) type_ = TYPE_CARKIT;
			else if (data is TrainingData) type_ = TYPE_TRAINING;
			else if (data is LimitedLotteryData) type_ = TYPE_LIMITED_LOTTERY;
		}

		/// <summary>The content as a T, or default(T) when it is not one.</summary>
		public T Get<T>()
		{
			return data_ is T t ? t : default(T);
		}

		public string GetName()
		{
			if (data_ is Parts) return ((Parts)data_).GetName();
			if (data_ is CarKit) return ((CarKit)data_).GetName(false);
			if (data_ is TableData) return ((TableData)data_).name_;
			return data_ == null ? "" : data_.ToString();
		}

		/// <summary>Writes the pack: its type, count, options and what it holds (table rows by id).</summary>
		public void Write(OutputStream os)
		{
			StreamUtil.WriteInt(os, type_);
			StreamUtil.WriteInt(os, num_);
			StreamUtil.WriteBoolean(os, opt_ != null);
			if (opt_ != null) main.SaveData.WriteInts(os, opt_);
			if (data_ is Parts) ((Parts)data_).Write(os);
			else if (data_ is CarKit) {
				StreamUtil.WriteBoolean(os, ((CarKit)data_).lock_);
				((CarKit)data_).GetCar().Write(os);
			} else if (data_ is TableData) StreamUtil.WriteInt(os, ((TableData)data_).id_);
			else if (data_ is int) StreamUtil.WriteInt(os, (int)data_);
		}

		public static DataPack Read(InputStream s)
		{
			main.AppData app = main.AppData.GetInstance();
			int type = StreamUtil.ReadInt(s);
			int num = StreamUtil.ReadInt(s);
			int[] opt = StreamUtil.ReadBoolean(s) ? main.SaveData.ReadInts(s) : null;
			object data = null;
			if (type == TYPE_PARTS) data = Parts.Read(s);
			else if (type == TYPE_CARKIT) {
				bool locked = StreamUtil.ReadBoolean(s);
				data = new CarKit(Car.Read(s)) { lock_ = locked };
			} else if (type == TYPE_CHARACTER) data = app.characters_[StreamUtil.ReadInt(s)];
			else if (type == TYPE_ITEM) data = app.itemData_[StreamUtil.ReadInt(s)];
			else if (type == TYPE_TRAINING) data = app.trainingData_[StreamUtil.ReadInt(s)];
			else if (type == TYPE_LIMITED_LOTTERY) data = app.limitedLotData_[StreamUtil.ReadInt(s)];
			else if (type == TYPE_INT) data = StreamUtil.ReadInt(s);
			DataPack pack = data == null ? new DataPack() : new DataPack(data);
			pack.type_ = type;
			pack.num_ = num;
			pack.opt_ = opt;
			return pack;
		}

		/// <summary>Appends an option value.</summary>
		public DataPack SetOption(int v)
		{
			int[] opt = new int[(opt_ == null ? 0 : opt_.Length) + 1];
			if (opt_ != null) opt_.CopyTo(opt, 0);
			opt[opt.Length - 1] = v;
			opt_ = opt;
			return this;
		}
	}
}
