using bririlin.unity.util;
using java.io;

namespace data
{
	/// <summary>A row of one of the game's tables (001_system/res/data): its id, name, flags and state.</summary>
	public class TableData
	{
		public int id_;
		public string name_;
		public long flag_;
		/// <summary>0 hidden, 1 open (on sale, enterable, buildable ...); some tables go further, e.g. 2 acquired.</summary>
		public int state_;

		public bool Check(long flag)
		{
			return (flag_ & flag) != 0;
		}

		public void ChangeState(int state)
		{
			state_ = state;
		}

		/// <summary>Writes what play changes in the row to the game save (its other fields come from its table); rows with more to keep add theirs.</summary>
		public virtual void Write(OutputStream os)
		{
			StreamUtil.WriteInt(os, state_);
		}

		public virtual void Read(InputStream s)
		{
			state_ = StreamUtil.ReadInt(s);
		}

		/// <summary>Whether the game clock is in the period from start (-1: from the start) to last (0: no end).</summary>
		protected static bool InPeriod(long start, long last)
		{
			long now = main.AppData.GetTimeMillis();
			return (start < 0 || start <= now) && (last <= 0 || now <= last);
		}
	}
}
