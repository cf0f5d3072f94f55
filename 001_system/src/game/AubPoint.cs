namespace game
{
	/// <summary>A collaboration pickup lying on the course.</summary>
	public class AubPoint
	{
		public float x_;
		public float y_;
	}
}
