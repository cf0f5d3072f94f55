namespace bririlin.unity.surface
{
	/// <summary>How a touch zone behaves: its flags, the keys a tap presses, its extra margins.</summary>
	public class TouchOption
	{
		public int flags_;
		public int[] args_;
		public int keys_;
		public int[] margin_ = new int[4];

		public static TouchOption Create(int flags = 0)
		{
			return new TouchOption { flags_ = flags };
		}

		public static TouchOption Create(int[] args)
		{
			return new TouchOption { args_ = args };
		}

		public TouchOption Keys(int keyFlags)
		{
			keys_ = keyFlags;
			return this;
		}

		/// <summary>Grows the zone by left, top, right and bottom.</summary>
		public TouchOption Margin(int left, int top, int right, int bottom)
		{
			margin_ = new int[] { left, top, right, bottom };
			return this;
		}
	}

	public class TouchComponent
	{
		public int id;
		public int value;
		public int x, y, w, h;
		public TouchOption option;
		public object owner;
	}

	public class TouchEvent
	{
		public TouchComponent component;
		public int x;
		public int y;
	}
}
