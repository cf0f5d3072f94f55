namespace japple
{
	/// <summary>The application's panel: where its content is aligned horizontally.</summary>
	public class AppPanel
	{
		public static int alignX_;

		public static void SetAlignX(int x)
		{
			alignX_ = x;
		}
	}
}
