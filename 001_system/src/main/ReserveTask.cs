using System.Collections.Generic;
using game;

namespace main
{
	/// <summary>A result decided now and applied later (ProcessReserveTask), with the objects and numbers it needs.</summary>
	public class ReserveTask
	{
		public enum Type { Training }

		public Type type_;
		public List<DataPack> data_ = new List<DataPack>();
		public List<int[]> args_ = new List<int[]>();

		public ReserveTask(Type type, object owner)
		{
			type_ = type;
		}

		public void AddData(DataPack[] data)
		{
			data_.AddRange(data);
		}

		public void AddArgs(int[] args)
		{
			args_.Add(args);
		}
	}
}
