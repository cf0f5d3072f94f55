namespace game.paint
{
	/// <summary>How a car is drawn: its body style and facing.</summary>
	public class PaintCar
	{
		public int bodyStyle_;
		public int direction_;

		public PaintCar(Car car, int direction, int a, int b, int c)
		{
			bodyStyle_ = car.GetData().bodyStyle_;
			direction_ = direction;
		}

		public PaintCar(data.CarData car, int direction, int color, int grade, bool a, int b, int c, int d, int e)
		{
			bodyStyle_ = car.bodyStyle_;
			direction_ = direction;
		}
	}
}
