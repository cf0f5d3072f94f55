namespace bririlin.unity.type
{
	/// <summary>A rectangle in screen pixels, by its edges.</summary>
	public class Rect
	{
		public int Left { get; private set; }
		public int Top { get; private set; }
		public int Right { get; private set; }
		public int Bottom { get; private set; }

		public Rect(int x, int y, int width, int height)
		{
			Left = x;
			Top = y;
			Right = x + width;
			Bottom = y + height;
		}
	}
}
