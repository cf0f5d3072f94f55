namespace main
{
	/// <summary>The game clock's prices of time.</summary>
	public static class TimeManager
	{
		/// <summary>A medal buys ten minutes of waiting; any time left costs at least one.</summary>
		private const long MS_PER_MEDAL = 600000;

		public static int GetSkipTimeMedal(long remainingMs)
		{
			return (int)System.Math.Max(1, (remainingMs + MS_PER_MEDAL - 1) / MS_PER_MEDAL);
		}
	}
}
