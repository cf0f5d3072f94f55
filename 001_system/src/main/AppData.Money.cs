namespace main
{
	/// <summary>Money (save_.lngs[0]), research points (save_.ints[21]) and medals.</summary>
	public partial class AppData
	{
		private const long START_MONEY = 300000;

		private int medal_;

		public bool CheckMoney(long cost)
		{
			return save_.lngs[0] >= cost;
		}

		/// <summary>Pays money; with floor, never below 0.</summary>
		public void SubMoney(long n, bool floor)
		{
			save_.lngs[0] -= n;
			if (floor && save_.lngs[0] < 0) {
				save_.lngs[0] = 0;
			}
		}

		public bool CheckPoint(int n)
		{
			return save_.ints[21] >= n;
		}

		public void SubPoint(int n)
		{
			save_.ints[21] = ClampMin(save_.ints[21] - n, 0);
		}

		public int GetMedal()
		{
			return medal_;
		}

		public bool CheckMedal(int n)
		{
			return medal_ >= n;
		}

		/// <summary>
		/// Adds medals from a source (0 a free bonus, 2 the install bonus); a negative count takes
		/// them away, never below 0, first from the bought sets.
		/// </summary>
		public void AddMedal(int count, int source)
		{
			int before = medal_;
			medal_ = ClampMin(medal_ + count, 0);
			system.coin.MyCoin coin = system.coin.MyCoin.GetInstance();
			coin.UseCoin(before - medal_);
			coin.AddLog(source, before, medal_, GetTimeMillis());
		}

		/// <summary>Spends medals for a reason (the coin log's codes, e.g. 7 construction, 14 speed-up).</summary>
		public void SubMedal(int n, int reason, int kind, int[] args)
		{
			AddMedal(-n, reason);
		}
	}
}
