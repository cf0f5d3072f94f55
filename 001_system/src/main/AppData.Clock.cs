using System;
using java.lang;

namespace main
{
	/// <summary>The game clock: the device time moved on by the open save's time offset (save_.lngs[3]), and the crews' work that runs on it.</summary>
	public partial class AppData
	{
		public static readonly string[] WEEKS = { "日", "月", "火", "水", "木", "金", "土" };

		private readonly int[] calendar_ = new int[7];

		public static long GetTimeMillis()
		{
			SaveData save = instance_ == null ? null : instance_.save_;
			return JSystem.CurrentTimeMillis() + (save == null ? 0 : save.lngs[3]);
		}

		/// <summary>
		/// {year, month (1-12), day, weekday (0 Sunday), hour, minute, second} of a time in local
		/// time; null is now. The array is shared: the next call overwrites it.
		/// </summary>
		public int[] GetCalendar(long? time, bool flag)
		{
			DateTime d = DateTimeOffset.FromUnixTimeMilliseconds(time ?? GetTimeMillis()).LocalDateTime;
			calendar_[0] = d.Year;
			calendar_[1] = d.Month;
			calendar_[2] = d.Day;
			calendar_[3] = (int)d.DayOfWeek;
			calendar_[4] = d.Hour;
			calendar_[5] = d.Minute;
			calendar_[6] = d.Second;
			return calendar_;
		}

		public void UpdateGroups()
		{
			foreach (game.Group g in groups_) {
				g.UpdateMechanicWork();
			}
		}
	}
}
