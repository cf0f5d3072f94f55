using System.Collections.Generic;

namespace bririlin.unity.ui
{
	/// <summary>A sprite sequence of a ResourceManager: frames of sprites {image, x, y, w, h}. Blank art: one frame of one sprite, the set's first image.</summary>
	public class Seb
	{
		private readonly ResourceManager manager_;
		private int frame_;

		public Seb(ResourceManager manager)
		{
			manager_ = manager;
		}

		public ResourceManager GetManager()
		{
			return manager_;
		}

		public int GetMaxFrame()
		{
			return 1;
		}

		/// <summary>Moves the animation on one frame.</summary>
		public void Frame()
		{
			frame_ = (frame_ + 1) % GetMaxFrame();
		}

		public IEnumerable<int[]> GetSprites(int frame)
		{
			Image i = manager_.img[0];
			return new int[][] { new int[] { 0, 0, 0, i.GetWidth(), i.GetHeight() } };
		}

		/// <summary>{x, y, w, h} around every sprite of the sequence.</summary>
		public int[] GetBoundingRect()
		{
			Image i = manager_.img[0];
			return new int[] { 0, 0, i.GetWidth(), i.GetHeight() };
		}

		public void Draw(Graphics g, float x, float y, Image[] imgs, int a)
		{
			DrawFrame(g, x, y, imgs, frame_, a);
		}

		public void DrawFrame(Graphics g, float x, float y, Image[] imgs, int frame, int a)
		{
			foreach (int[] s in GetSprites(frame)) {
				g.DrawImage(imgs[s[0]], x + s[1], y + s[2], s[3], s[4], 0, 0);
			}
		}
	}
}
