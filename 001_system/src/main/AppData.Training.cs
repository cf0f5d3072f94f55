using System.Collections.Generic;
using data;
using game;

namespace main
{
	/// <summary>Training: its gains, the cheer of the group, the results held until the screen shows them, and the money report.</summary>
	public partial class AppData
	{
		/// <summary>Chance in percent that a member's cheer fires.</summary>
		private const int CHEER_PERCENT = 30;

		/// <summary>Money in and out by [1 expense / 0 income][what for].</summary>
		public long[][] report_ = { new long[16], new long[16] };
		private readonly List<ReserveTask> reserveTasks_ = new List<ReserveTask>();

		public void AddReport(int kind, int what, long amount)
		{
			report_[kind][what] += amount;
		}

		/// <summary>The member who can use one of the skills (its learners) and whose turn it is by chance, or null.</summary>
		public Character SetPutSkillTrigger(Group group, Character[] members, int[] skillIds)
		{
			foreach (int id in skillIds) {
				SkillData skill = id < skillData_.Length ? skillData_[id] : null;
				if (skill == null) {
					continue;
				}
				foreach (Character c in members) {
					if ((skill.learners_ & (1L << c.id_)) != 0 && Util.Random(100) < CHEER_PERCENT) {
						return c;
					}
				}
			}
			return null;
		}

		/// <summary>The status gains of a training: its own, doubled by a big bonus, raised by an aura in use or a cheer.</summary>
		public int[] GetTrainingUpStatus(TrainingData training, Character chara, bool bigBonus, Character cheer, out bool bigBonusApplied)
		{
			int percent = bigBonus ? 200 : 100;
			if (chara.useAuraType_ == 0) {
				percent = percent * Character.AURAPARAM[chara.useAuraLevel_][1] / 100;
			}
			if (cheer != null) {
				percent = percent * Character.AURAPARAM[0][1] / 100;
			}
			int[] gains = new int[chara.status_.Length];
			for (int i = 0; i < gains.Length && i < training.status_.Length; i++) {
				gains[i] = training.status_[i] * percent / 100;
			}
			bigBonusApplied = bigBonus;
			return gains;
		}

		public void PushReserveTask(ReserveTask task)
		{
			reserveTasks_.Add(task);
		}

		/// <summary>Applies the held results: a training raises the status by its gains, uses its stamina and pays what it earns.</summary>
		public void ProcessReserveTask()
		{
			foreach (ReserveTask task in reserveTasks_) {
				if (task.type_ == ReserveTask.Type.Training) {
					Character chara = task.data_[0].Get<Character>();
					TrainingData training = task.data_[1].Get<TrainingData>();
					for (int i = 0; i < chara.status_.Length; i++) {
						chara.status_[i] += task.args_[0][i];
					}
					chara.energy_ = ClampMin(chara.energy_ - training.stamina_, 0);
					AddMoney(task.args_[1][0]);
				}
			}
			reserveTasks_.Clear();
		}

		/// <summary>The rooms are drawn from the groups as they are, so nothing is kept to refresh.</summary>
		public void ResetRoomObjects(int groupId)
		{
		}
	}
}
