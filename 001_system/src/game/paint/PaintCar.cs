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

		public PaintCar(data.CarData car, int direction, int color, int grade, bool damage, int tire, int frame, int frame2, int e)
		{
			bodyStyle_ = car.bodyStyle_;
			direction_ = direction;
		}

		/// <summary>A car model facing direction, with its damage and tyres, at animation frames frame and frame2.</summary>
		public PaintCar(data.CarData car, int direction, int color, int grade, bool damage, int tire, int frame, int frame2) : this(car, direction, color, grade, damage, tire, frame, frame2, 0)
		{
		}

		public bool Lamp { get; set; }
		public bool BrakeLamp { get; set; }
		/// <summary>Drawn mid-transformation.</summary>
		public bool Transform { get; set; }
		/// <summary>Height of a jump in dots.</summary>
		public int Jump { get; set; }

		public int Dir
		{
			get { return direction_; }
		}
	}
}
