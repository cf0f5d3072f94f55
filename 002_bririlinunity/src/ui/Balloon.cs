namespace bririlin.unity.ui
{
	/// <summary>A speech balloon: its text in a box of the colour, centred over (x, y), at Scale.</summary>
	public class Balloon
	{
		private readonly string text_;
		private readonly int color_;

		public float Scale { get; set; } = 1f;

		public Balloon(string text, int color)
		{
			text_ = text;
			color_ = color;
		}

		public void Draw(Graphics g, int x, int y)
		{
			g.PushMatrix(Matrix.Scale(Scale, Scale, x, y));
			int w = g.StringWidth(text_) + 8;
			int h = g.GetFontSize() + 6;
			g.SetColor(color_);
			g.FillRect(x - w / 2, y - h, w, h);
			g.SetColor(255, 255, 255);
			g.DrawString(text_, x, y - h + 3, Graphics.HCENTER);
			g.PopMatrix();
		}
	}
}
