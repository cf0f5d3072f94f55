namespace bririlin.unity.ui
{
	/// <summary>A picture. The art is not shipped: an image is a blank of its size and draws as a mark.</summary>
	public class Image
	{
		private readonly int width_;
		private readonly int height_;

		public Image(int width, int height)
		{
			width_ = width;
			height_ = height;
		}

		public int GetWidth() { return width_; }
		public int GetHeight() { return height_; }
	}
}
