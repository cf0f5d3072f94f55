using bririlin.unity.util;
using data;
using java.io;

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

		private CarRecord()
		{
		}

		/// <summary>Writes the record, or none for null, as an entry's save keeps it.</summary>
		public static void Write(OutputStream os, CarRecord r)
		{
			main.SaveData.WriteInts(os, r == null ? new int[] { -1 } : new int[] { (int)r.type_, r.carDataId_, r.driver_ });
			if (r != null) {
				StreamUtil.WriteString(os, r.carName_);
			}
		}

		public static CarRecord Read(InputStream s)
		{
			int[] v = main.SaveData.ReadInts(s);
			if (v[0] < 0) {
				return null;
			}
			return new CarRecord { type_ = (Type)v[0], carDataId_ = v[1], driver_ = v[2], carName_ = StreamUtil.ReadString(s) };
		}
	}
}
