using bririlin.unity.ui;

namespace main
{
	/// <summary>Drawing the game's things as text.</summary>
	public static class GraphicsExtensions
	{
		/// <summary>A pack's name, with its count when it holds more than one.</summary>
		public static void DrawString(Graphics g, game.DataPack pack, int x, int y, int anchor)
		{
			g.DrawString(pack.num_ > 1 ? pack.GetName() + " ×" + pack.num_ : pack.GetName(), x, y, anchor);
		}
	}
}
