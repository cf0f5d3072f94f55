namespace bririlin.unity.ui
{
	/// <summary>
	/// A set of images and the sprite sequences (Seb) drawn from them, loaded from a resource
	/// record. The art is not shipped: every image is a blank and every Seb draws it as one mark.
	/// </summary>
	public class ResourceManager
	{
		private const int IMAGES = 64;
		private const int SEBS = 256;
		private const int SIZE = 16;

		public Image[] img;
		public Seb[] seb;

		public ResourceManager(string infName)
		{
			Load(null, 0);
		}

		public ResourceManager(string infName, object a, object b, object c, object d, object e, object f) : this(infName)
		{
		}

		/// <summary>Reads the set from a resource record; with no art shipped the set is blank whatever the record holds.</summary>
		public void Load(byte[] data, int mode)
		{
			img = new Image[IMAGES];
			for (int i = 0; i < img.Length; i++) {
				img[i] = new Image(SIZE, SIZE);
			}
			seb = new Seb[SEBS];
			for (int i = 0; i < seb.Length; i++) {
				seb[i] = new Seb(this);
			}
		}

		/// <summary>Sets how the record names are numbered; blank art reads no records, so nothing changes.</summary>
		public ResourceManager SetRecordNameBits(int bits)
		{
			return this;
		}

		public void DrawSeb(Graphics g, float x, float y, int id)
		{
			DrawSeb(g, x, y, id, 0);
		}

		public void DrawSeb(Graphics g, float x, float y, int id, int frame)
		{
			seb[id].DrawFrame(g, x, y, img, frame, 0);
		}

		public void DrawSebAnchor(Graphics g, float x, float y, int id, int anchor)
		{
			DrawSebAnchor(g, x, y, id, 0, anchor);
		}

		/// <summary>Draws a Seb placed by its bounding box's anchor point (Graphics.HCENTER, RIGHT, VCENTER, BOTTOM).</summary>
		public void DrawSebAnchor(Graphics g, float x, float y, int id, int frame, int anchor)
		{
			int[] r = seb[id].GetBoundingRect();
			Graphics.Anchor(ref x, ref y, r[2], r[3], anchor);
			DrawSeb(g, x, y, id, frame);
		}
	}
}
