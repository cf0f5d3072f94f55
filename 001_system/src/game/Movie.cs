namespace game
{
	/// <summary>A short clip played in a banner: it runs its frames and reports when it has finished.</summary>
	public class Movie
	{
		private const int FRAMES = 90;

		private int frame_;

		/// <summary>Draws the clip's next frame; true once it has played to its end.</summary>
		public bool Draw(bririlin.unity.ui.Graphics g, int x, int y)
		{
			main.AppData.GetInstance().resGame_.DrawSeb(g, x, y, 84, frame_ % 4);
			if (++frame_ < FRAMES) {
				return false;
			}
			frame_ = 0;
			return true;
		}
	}
}
