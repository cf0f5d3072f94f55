using System.Collections.Generic;

namespace game.map
{
	/// <summary>A building's running task (type 1: mechanics in training); type -1 is idle.</summary>
	public class LaboTask
	{
		private const long TRAINING_TIME = 3600000;

		public int type_ = -1;
		private long remaining_;
		private readonly List<data.Character> trainees_ = new List<data.Character>();

		public void Init(int type, DataPack data)
		{
			type_ = type;
			trainees_.Clear();
			remaining_ = 0;
		}

		public void AddWorkTaskTraining(data.Character c)
		{
			trainees_.Add(c);
		}

		public void Start()
		{
			remaining_ = TRAINING_TIME;
		}

		public long GetRemainingTime()
		{
			return remaining_;
		}

		public void Advance(long dt)
		{
			if (type_ != -1) {
				remaining_ -= dt;
				if (remaining_ <= 0) {
					Finish();
				}
			}
		}

		/// <summary>Ends the task now: each trainee gains a level.</summary>
		public void Finish()
		{
			foreach (data.Character c in trainees_) {
				c.LevelUp();
			}
			trainees_.Clear();
			remaining_ = 0;
			type_ = -1;
		}
	}
}
