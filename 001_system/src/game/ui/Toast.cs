namespace game.ui
{
	/// <summary>Short notices over the screen, shown as the game's pop-up messages.</summary>
	public static class Toast
	{
		public static readonly int COLOR_AQUA = bririlin.unity.ui.Graphics.GetColorOfRGB(0, 255, 255);

		public static void Add(string text, int color)
		{
			main.AppData.GetInstance().AddPopupMessage(0, text);
		}
	}
}
