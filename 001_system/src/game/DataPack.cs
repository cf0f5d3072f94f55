using data;

namespace game
{
	/// <summary>One thing of the game handed around as a unit (a gift, a stock entry, a shop row), with its type code and count.</summary>
	public class DataPack
	{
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
