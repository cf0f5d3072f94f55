namespace panel
{
	/// <summary>The application's main panel; the race makes one ahead of time.</summary>
	public class MainPanel
	{
	}
}
