namespace game
{
	/// <summary>A shot flying over the course: direction in 45 degree steps, speed, position, height, age, owner team and the start of its smoke trail.</summary>
	public class Bullet
	{
		public int dir_;
		public float speed_;
		public float x_;
		public float y_;
		public float h_;
		public int frame_;
		public int team_;
		public float locusX_;
		public float locusY_;
		public float locusH_;
	}
}
