using data;

namespace game
{
	/// <summary>A car and driver remembered for a result, e.g. the winner of an entry.</summary>
	public class CarRecord
	{
		public enum Type
		{
			Entry,
		}

		public Type type_;
		public string carName_;
		public int carDataId_;
		public int driver_ = -1;

		public CarRecord(Type kind, Car car, Character driver)
		{
			type_ = kind;
			carName_ = car.name_;
			carDataId_ = car.GetData().id_;
			if (driver != null) {
				driver_ = driver.id_;
			}
		}
	}
}
