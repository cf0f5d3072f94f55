namespace game
{
	/// <summary>A car in kit form, kept in the store until it is built.</summary>
	public class CarKit
	{
		private readonly Car car_;
		public bool lock_;

		public CarKit(Car car)
		{
			car_ = car;
		}

		public Car GetCar()
		{
			return car_;
		}

		public string GetName(bool full)
		{
			return car_.name_;
		}
	}
}
