namespace system.notification
{
	/// <summary>The game's notifications; the service holds it from the start.</summary>
	public class MyNotify
	{
		private static MyNotify instance_;

		public static MyNotify GetInstance()
		{
			if (instance_ == null) {
				instance_ = new MyNotify();
			}
			return instance_;
		}
	}
}
