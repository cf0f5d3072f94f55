using System.Collections.Generic;
using data;
using java.lang;
using java.util;

namespace game
{
	/// <summary>A crew of the team: its car, its driver (a character id, -1 none) and mechanics (character ids).</summary>
	public class Group
	{
		public int id_;
		public Car car_;
		public int driver_ = -1;
		public Vector mechanic_ = new Vector();
		public Car repair_;
		public int mecWork_;
		public long mecTime_;

		public Group(int id)
		{
			id_ = id;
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
	}
}
