namespace bririlin.unity.ui
{
	/// <summary>Images packed onto square pages: rects_[i] = {page, x, y} of images_[i].</summary>
	public class ImageAtlas
	{
		public Image[] images_;
		public int[][] rects_;

		/// <summary>The layout as text ("page,x,y" an image, ";" between), to be handed to a later packing.</summary>
		public string GetHint()
		{
			return string.Join(";", System.Array.ConvertAll(rects_, r => r == null ? "" : string.Join(",", r)));
		}
	}

	/// <summary>Packs images into atlases: in rows, a new page when one is full, at most the count of pages.</summary>
	public class ImageAtlasManager
	{
		private static ImageAtlasManager instance_;

		public static ImageAtlasManager GetInstance()
		{
			if (instance_ == null) {
				instance_ = new ImageAtlasManager();
			}
			return instance_;
		}

		public ImageAtlas ImageToAtlas(int slot, int size, Image[] images, string hint)
		{
			return ImageToAtlas(slot, 1, size, images, hint);
		}

		/// <summary>Packs the images into slot; images that do not fit stay out of the atlas (null rect). The hint is a layout from an earlier run; packing in rows needs none.</summary>
		public ImageAtlas ImageToAtlas(int slot, int count, int size, Image[] images, string hint)
		{
			ImageAtlas atlas = new ImageAtlas { images_ = images, rects_ = new int[images.Length][] };
			int page = 0, x = 0, y = 0, rowH = 0;
			for (int i = 0; i < images.Length; i++) {
				int w = images[i].GetWidth(), h = images[i].GetHeight();
				if (x + w > size) {
					x = 0;
					y += rowH;
					rowH = 0;
				}
				if (y + h > size) {
					page++;
					x = y = rowH = 0;
				}
				if (page >= count || w > size || h > size) {
					break;
				}
				atlas.rects_[i] = new int[] { page, x, y };
				x += w;
				rowH = System.Math.Max(rowH, h);
			}
			return atlas;
		}
	}
}
