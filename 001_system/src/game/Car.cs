using bririlin.unity.ui;
using bririlin.unity.util;
using data;
using java.io;
using main;

namespace game
{
	/// <summary>A car the team owns: a car model with its own specs (speck_, 28 slots), parts, grade and state (0 usable).</summary>
	public class Car
	{
		public const int PARTS_SLOTS = 8;

		public int id_;
		private readonly int dataId_;
		public string name_;
		public int color_;
		public int grade_;
		public int level_;
		public int durability_;
		public int nitro_;
		private const int NITRO_MAX = 3;
		private const float KERS_CAPACITY = 100;
		public float kers_;
		public int state_;
		public int tire_ = -1;
		public int[] speck_ = new int[28];
		public Parts[] parts_ = new Parts[PARTS_SLOTS];

		public Car(int owner, int id, int dataId) : this(owner, id, dataId, 0)
		{
		}

		public Car(int owner, int id, int dataId, int grade)
		{
			id_ = id;
			dataId_ = dataId;
			grade_ = grade;
			name_ = GetData().name_;
			speck_ = (int[])GetData().speck_.Clone();
		}

		public void Write(OutputStream os)
		{
			SaveData.WriteInts(os, new int[] { id_, dataId_, color_, grade_, level_, durability_, nitro_, state_, tire_ });
			StreamUtil.WriteString(os, name_);
			StreamUtil.WriteFloat(os, kers_);
			SaveData.WriteInts(os, speck_);
			foreach (Parts p in parts_) {
				StreamUtil.WriteBoolean(os, p != null);
				if (p != null) p.Write(os);
			}
		}

		public static Car Read(InputStream s)
		{
			int[] v = SaveData.ReadInts(s);
			Car car = new Car(0, v[0], v[1], v[3]);
			car.color_ = v[2];
			car.level_ = v[4];
			car.durability_ = v[5];
			car.nitro_ = v[6];
			car.state_ = v[7];
			car.tire_ = v[8];
			car.name_ = StreamUtil.ReadString(s);
			car.kers_ = StreamUtil.ReadFloat(s);
			car.speck_ = SaveData.ReadInts(s);
			for (int i = 0; i < car.parts_.Length; i++) {
				car.parts_[i] = StreamUtil.ReadBoolean(s) ? Parts.Read(s) : null;
			}
			return car;
		}

		public CarData GetData()
		{
			return main.AppData.GetInstance().carData_[dataId_];
		}

		public Seb GetSeb()
		{
			return main.AppData.GetInstance().resVehicle_.seb[dataId_];
		}

		public Image GetImage()
		{
			return main.AppData.GetInstance().resVehicle_.img[dataId_];
		}

		/// <summary>The tyre image of the car's body style, for a car with none of its own (tire_ -1).</summary>
		public int GetTire()
		{
			return 30 + GetData().bodyStyle_;
		}

		/// <summary>The nitro a car carries when full.</summary>
		public int GetNitroMax()
		{
			return NITRO_MAX;
		}

		/// <summary>The energy its KERS holds when full.</summary>
		public float GetKersCapacity()
		{
			return KERS_CAPACITY;
		}

		public int GetSpeck(int index)
		{
			return speck_[index];
		}

		/// <summary>Fits p in the slot (null empties it): p leaves the store, the part it replaces goes back there.</summary>
		public void SetEquip(int slot, Parts p)
		{
			Store store = Store.GetInstance();
			if (parts_[slot] != null) {
				store.Add(parts_[slot], false);
			}
			if (p != null) {
				store.stock_.RemoveAll(d => d != null && d.Get<Parts>() == p);
			}
			parts_[slot] = p;
		}

		/// <summary>Each grade up adds a tenth of the model's base to the specs 0-3, each grade down takes it back.</summary>
		public void SetGrade(int grade)
		{
			Reinforce((grade - grade_) * 10);
			grade_ = grade;
		}

		/// <summary>Each level adds a fiftieth of the model's base to the specs 0-3.</summary>
		public void SetLevel(int level)
		{
			Reinforce((level - level_) * 2);
			level_ = level;
		}

		private void Reinforce(int percent)
		{
			for (int i = 0; i < 4; i++) {
				speck_[i] += GetData().speck_[i] * percent / 100;
			}
		}

		public void ChangeState(int state)
		{
			state_ = state;
		}
	}
}
