using java.io;

namespace data
{
	/// <summary>A race series to enter: its circuits, entry period and results.</summary>
	public class EntryData : TableData
	{
		/// <summary>0 a normal race.</summary>
		public int type_;
		/// <summary>Rows {circuit id, timezone}.</summary>
		public int[][] circuits_ = new int[0][];
		public int[] weathers_ = new int[0];
		public int nextCircuit_;
		/// <summary>Cars in the race now run for it.</summary>
		public int entries_;
		public int entryCount_;
		public int championCount_;
		public int highRank_ = -1;
		public int levelupCount_;
		public bool levelupPossible_;
		public long entryStart_ = -1;
		public long entryStartDate_ = -1;
		public long entryLastDate_;
		public game.CarRecord winningRecord_;
		public Record record_ = new Record();

		public static readonly string[] TIMEZONENAMES = { "朝", "昼", "夕方", "夜" };
		public static readonly string[] WEATHER_NAMES = { "晴れ", "曇り", "雨", "雪" };
		/// <summary>The weathers' icons in resCom_.</summary>
		public static readonly int[] WEATHERICONS = { 40, 41, 42, 43 };

		/// <summary>How far the team has come in the entry's rounds.</summary>
		public class Record
		{
			public int progress_;
		}

		/// <summary>The circuit of a round; -1 is the next one to run.</summary>
		public CircuitData GetCircuit(int index)
		{
			int i = index < 0 ? nextCircuit_ : index;
			return main.AppData.GetInstance().circuitData_[circuits_[i % circuits_.Length][0]];
		}

		public void ClearRecord()
		{
			record_ = new Record();
		}

		/// <summary>The entry comes to light: a hidden one opens.</summary>
		public void Find(bool open)
		{
			if (open && state_ == 0) {
				ChangeState(1);
			}
		}

		public string GetName(bool full, int round)
		{
			return name_;
		}

		/// <summary>Keeps the round to run next, the results and the winning record.</summary>
		public override void Write(OutputStream os)
		{
			base.Write(os);
			main.SaveData.WriteInts(os, new int[] { nextCircuit_, entryCount_, championCount_, highRank_, levelupPossible_ ? 1 : 0 });
			game.CarRecord.Write(os, winningRecord_);
		}

		public override void Read(InputStream s)
		{
			base.Read(s);
			int[] v = main.SaveData.ReadInts(s);
			nextCircuit_ = v[0];
			entryCount_ = v[1];
			championCount_ = v[2];
			highRank_ = v[3];
			levelupPossible_ = v[4] != 0;
			winningRecord_ = game.CarRecord.Read(s);
		}

		/// <summary>Whether the game clock is in its entry period (-1: from the start; 0: no end).</summary>
		public bool CheckEntryPeriod()
		{
			return InPeriod(entryStartDate_, entryLastDate_);
		}
	}
}
