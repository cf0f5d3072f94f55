using data;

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
		}

		public CarData GetData()
		{
			return main.AppData.GetInstance().carData_[dataId_];
		}

		public int GetSpeck(int index)
		{
			return speck_[index];
		}

		public void SetEquip(int slot, Parts p)
		{
			parts_[slot] = p;
		}

		public void SetGrade(int grade)
		{
			grade_ = grade;
		}

		public void SetLevel(int level)
		{
			level_ = level;
		}

		public void ChangeState(int state)
		{
			state_ = state;
		}
	}
}
