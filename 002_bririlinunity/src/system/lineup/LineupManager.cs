using System;
using java.io;
using bririlin.unity.native;
using bririlin.unity.util;

namespace bririlin.unity.system.lineup
{
	/// <summary>
	/// The line-up of the maker's other apps, shown by the native side at most once a day; the
	/// system save keeps the day it was last shown.
	/// </summary>
	public class LineupManager
	{
		protected static LineupManager instance_;

		private int shownDay_;

		protected LineupManager()
		{
		}

		public static LineupManager GetInstance()
		{
			return instance_;
		}

		public void Init()
		{
			shownDay_ = 0;
		}

		public void Start(int mode)
		{
			int today = DateOnly.FromDateTime(DateTime.Now).DayNumber;
			if (shownDay_ == today) {
				return;
			}
			shownDay_ = today;
			BririlinPlugin.ShowLineup(mode);
		}

		public void Load(byte[] block)
		{
			shownDay_ = StreamUtil.ReadInt(new ByteArrayInputStream(block));
		}

		public byte[] Write()
		{
			ByteArrayOutputStream os = new ByteArrayOutputStream();
			StreamUtil.WriteInt(os, shownDay_);
			return os.ToByteArray();
		}
	}
}
