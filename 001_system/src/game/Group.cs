using System.Collections.Generic;
using bririlin.unity.util;
using data;
using java.io;
using java.lang;
using java.util;

namespace game
{
	/// <summary>A crew of the team: its car, its driver (a character id, -1 none) and mechanics (character ids).</summary>
	public class Group
	{
		/// <summary>The mechanics' job of repairing repair_.</summary>
		public const int MEC_REPAIR = 3;
		/// <summary>What a point of lost durability costs to repair, and the time it takes.</summary>
		private const long REPAIR_COST = 100;
		private const long REPAIR_TIME = 60000;

		public int id_;
		public Car car_;
		public int driver_ = -1;
		public Vector mechanic_ = new Vector();
		public Car repair_;
		public int mecWork_;
		public long mecTime_;
		/// <summary>The game clock at the last update of the work, 0 before the first.</summary>
		private long lastTime_;

		public Group(int id)
		{
			id_ = id;
		}

		/// <summary>Writes the crew; its cars are written as their places in the garage (-1 none).</summary>
		public void Write(OutputStream os, List<Car> garage)
		{
			main.SaveData.WriteInts(os, new int[] { id_, driver_, garage.IndexOf(car_), garage.IndexOf(repair_), mecWork_ });
			StreamUtil.WriteLong(os, mecTime_);
			StreamUtil.WriteLong(os, lastTime_);
			main.SaveData.WriteInts(os, main.Util.IntegerVectorToIntAry(mechanic_));
		}

		public static Group Read(InputStream s, List<Car> garage)
		{
			int[] v = main.SaveData.ReadInts(s);
			Group g = new Group(v[0]);
			g.driver_ = v[1];
			g.car_ = v[2] < 0 ? null : garage[v[2]];
			g.repair_ = v[3] < 0 ? null : garage[v[3]];
			g.mecWork_ = v[4];
			g.mecTime_ = StreamUtil.ReadLong(s);
			g.lastTime_ = StreamUtil.ReadLong(s);
			foreach (int m in main.SaveData.ReadInts(s)) {
				g.mechanic_.AddElement(new JInteger(m));
			}
			return g;
		}

		public Character GetDriver()
		{
			return driver_ < 0 ? null : main.AppData.GetInstance().characters_[driver_];
		}

		public List<Character> GetMembers()
		{
			List<Character> members = new List<Character>();
			if (driver_ >= 0) {
				members.Add(GetDriver());
			}
			for (int i = 0; i < mechanic_.Size(); i++) {
				members.Add(main.AppData.GetInstance().characters_[((JInteger)mechanic_.ElementAt(i)).IntValue()]);
			}
			return members;
		}

		public int GetMemberNum()
		{
			return GetMembers().Count;
		}

		public void SetCar(Car car)
		{
			car_ = car;
		}

		/// <summary>Sets the mechanics to a job (3 repair) with its progress.</summary>
		public void SetMechanicWork(int work, int progress, bool start)
		{
			mecWork_ = work;
			mecTime_ = progress;
		}

		public static long GetRepairCost(Car car)
		{
			return (car.GetSpeck(0) - car.durability_) * REPAIR_COST;
		}

		public static long GetRepairTime(Car car)
		{
			return (car.GetSpeck(0) - car.durability_) * REPAIR_TIME;
		}

		/// <summary>Moves the repair on by the game time since the last update; once its time has passed the car is whole again and the cost is paid.</summary>
		public void UpdateMechanicWork()
		{
			long now = main.AppData.GetTimeMillis();
			if (mecWork_ == MEC_REPAIR && repair_ != null && lastTime_ > 0) {
				mecTime_ += now - lastTime_;
				if (mecTime_ >= GetRepairTime(repair_)) {
					main.AppData app = main.AppData.GetInstance();
					app.SubMoney(GetRepairCost(repair_), true);
					repair_.durability_ = repair_.GetSpeck(0);
					app.AddPopupMessage(0, form.MyFormBase.LT("<co=000080><0></co>の修理が終わりました", repair_.name_));
					repair_ = null;
					SetMechanicWork(0, 0, false);
				}
			}
			lastTime_ = now;
		}
	}
}
