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

		/// <summary>An image from PNG data: a blank of the size its header gives, or null for data that is no PNG.</summary>
		public static Image Load(byte[] png)
		{
			if (png == null || png.Length < 24 || png[1] != 'P' || png[2] != 'N' || png[3] != 'G') {
				return null;
			}
			return new Image(System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(new System.ReadOnlySpan<byte>(png, 16, 4)), System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(new System.ReadOnlySpan<byte>(png, 20, 4)));
		}

		/// <summary>The side file with an image's drawing options: "a.png" has "a.opt".</summary>
		public static string GetOptionFile(string path)
		{
			return System.IO.Path.ChangeExtension(path, ".opt");
		}

		/// <summary>Reads drawing options for the image; the blank art has none to apply.</summary>
		public void LoadOptimize(byte[] data, object x)
		{
		}

		public void Dispose()
		{
		}
	}
}
