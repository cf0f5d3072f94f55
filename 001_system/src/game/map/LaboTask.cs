/*
 * Runs a timed training task for characters. Init sets the type and empties the trainees,
 * AddWorkTaskTraining queues characters, Start sets the countdown, and Advance subtracts elapsed
 * time until Finish levels each trainee and idles the task. Write and Read save and restore the
 * type, the remaining time and the trainee ids.
 */
using System.Collections.Generic;
using bririlin.unity.util;
using java.io;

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
			// An active task never started has remaining_ 0, so Advance(16) makes it -16 and
			// finishes at once.
			if (type_ != -1) {
				remaining_ -= dt;
				if (remaining_ <= 0) {
					Finish();
				}
			}
		}

		/// <summary>Writes the task; its trainees as character ids.</summary>
		public void Write(OutputStream os)
		{
			StreamUtil.WriteInt(os, type_);
			StreamUtil.WriteLong(os, remaining_);
			main.SaveData.WriteInts(os, trainees_.ConvertAll(c => c.id_).ToArray());
		}

		public static LaboTask Read(InputStream s)
		{
			LaboTask task = new LaboTask();
			// Fields are read in the order Write wrote them; changing either order breaks saves.
			task.type_ = StreamUtil.ReadInt(s);
			task.remaining_ = StreamUtil.ReadLong(s);
			foreach (int id in main.SaveData.ReadInts(s)) {
				// Each saved id is looked up in the app's character table.
				task.trainees_.Add(main.AppData.GetInstance().characters_[id]);
			}
			return task;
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
