namespace main
{
	/// <summary>The game's data and state: one instance for the whole run.</summary>
	public class AppData
	{
		private static AppData instance_;

		public static AppData GetInstance()
		{
			if (instance_ == null) {
				instance_ = new AppData();
			}
			return instance_;
		}
	}
}
