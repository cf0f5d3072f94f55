namespace bririlin.unity.surface
{
	/// <summary>A drawing area on the screen: its place in pixels, its size in game units and the scale between.</summary>
	public class SurfaceBase
	{
		private readonly int x_, y_, gameWidth_, gameHeight_;
		private readonly float scaleRatio_;

		public SurfaceBase(int x, int y, int gameWidth, int gameHeight, float scaleRatio)
		{
			x_ = x;
			y_ = y;
			gameWidth_ = gameWidth;
			gameHeight_ = gameHeight;
			scaleRatio_ = scaleRatio;
		}

		public int GetX() { return x_; }
		public int GetY() { return y_; }
		public int GetGameWidth() { return gameWidth_; }
		public int GetGameHeight() { return gameHeight_; }
		public int GetWidth() { return (int)(gameWidth_ * scaleRatio_ / 100); }
		public int GetHeight() { return (int)(gameHeight_ * scaleRatio_ / 100); }
		/// <summary>Game-to-screen scale in percent: 150 maps x=100 to 150 pixels.</summary>
		public float GetScaleRatio() { return scaleRatio_; }
	}
}
