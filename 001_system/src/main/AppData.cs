using System;
using System.Globalization;

namespace main
{
	/// <summary>
	/// The game's data and state: one instance for the whole run. Split by concern into partial
	/// files (AppData.Save.cs, AppData.Clock.cs, AppData.Money.cs, AppData.Forms.cs, ...).
	/// </summary>
	public partial class AppData
	{
		private static AppData instance_;

		public static AppData GetInstance()
		{
			if (instance_ == null) {
				instance_ = new AppData();
			}
			return instance_;
		}

		/// <summary>2 Android, 3 iPhone: this build is the Android one.</summary>
		public static int GetPlatform()
		{
			return 2;
		}

		public static float Clamp(float v, float lo, float hi)
		{
			return Math.Min(Math.Max(v, lo), hi);
		}

		public static float ClampMax(float v, float max)
		{
			return Math.Min(v, max);
		}

		public static int ClampMax(int v, int max)
		{
			return Math.Min(v, max);
		}

		public static int ClampMin(int v, int min)
		{
			return Math.Max(v, min);
		}

		public static long ClampMin(long v, long min)
		{
			return Math.Max(v, min);
		}

		/// <summary>1234567 gives "1,234,567".</summary>
		public static string CommaSeparate(long v)
		{
			return v.ToString("#,0", CultureInfo.InvariantCulture);
		}

		public int[] IntegerVectorToIntAry(java.util.Vector v)
		{
			return Util.IntegerVectorToIntAry(v);
		}
	}
}
