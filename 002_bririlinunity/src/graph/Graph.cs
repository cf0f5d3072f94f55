namespace bririlin.unity.graph
{
	/// <summary>Interpolation from one value to another over a duration.</summary>
	public static class Graph
	{
		/// <summary>Value at time t of duration; type 0 is linear, other types ease out quadratically.</summary>
		public static float Easing(float from, float to, float duration, float t, float type)
		{
			if (duration <= 0 || t >= duration) {
				return to;
			}
			if (t <= 0) {
				return from;
			}
			float r = t / duration;
			if (type != 0) {
				r = 1 - (1 - r) * (1 - r);
			}
			return from + (to - from) * r;
		}

		public static int Easing(int from, int to, int duration, int t, int type)
		{
			return (int)Easing((float)from, (float)to, (float)duration, (float)t, (float)type);
		}
	}
}
