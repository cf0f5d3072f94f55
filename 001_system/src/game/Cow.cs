namespace game
{
	/// <summary>A cow crossing the course; it goes after 120 frames.</summary>
	public class Cow
	{
		public int frame_;
	}
}
