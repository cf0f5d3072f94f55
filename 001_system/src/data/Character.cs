using bririlin.unity.util;
using java.io;

namespace data
{
	/// <summary>A person of the game: a driver, mechanic or staff member, with status, level and energy.</summary>
	public class Character : TableData
	{
		public string omit_;
		public string alsoKnownAs_;
		public string organization_;
		public int gender_;
		public int head_;
		public int[] body_ = new int[0];
		public int color_;
		public int level_ = 1;
		public int levelMax_ = 10;
		public int[] status_ = new int[6];
		public int energy_;
		public int energyMax_ = 100;
		public int tension_;
		public int auraLevel_ = -1;
		public int useAuraLevel_;
		/// <summary>0 while an aura is used in the training under way, -1 otherwise.</summary>
		public int useAuraType_ = -1;
		/// <summary>When energy_ was last brought up to date.</summary>
		public long energyTime_;

		public static readonly string[] STATUSNAME = { "速さ", "技術", "体力", "知力", "運", "根性" };
		/// <summary>An aura by level: {level, status gain %, money %}.</summary>
		public static readonly int[][] AURAPARAM = { new int[] { 0, 150, 150 }, new int[] { 1, 200, 200 }, new int[] { 2, 300, 300 } };
		/// <summary>Milliseconds in which one point of energy comes back.</summary>
		private const long ENERGY_HEAL_TIME = 180000L;
		public int GetColor()
		{
			return color_;
		}

		/// <summary>The index in groups_ of the crew the character drives or works for; -1 none.</summary>
		public int GetGroup()
		{
			game.Group[] groups = main.AppData.GetInstance().groups_;
			return System.Array.FindIndex(groups, g => g.GetMembers().Contains(this));
		}

		public int GetLevelMax()
		{
			return levelMax_;
		}

		public int GetStatus(int index)
		{
			return status_[index];
		}

		public void LevelUp()
		{
			level_ = main.AppData.ClampMax(level_ + 1, levelMax_);
		}

		public int GetEnergyMax()
		{
			return energyMax_;
		}

		public long GetEnergyHealTime()
		{
			return ENERGY_HEAL_TIME;
		}

		/// <summary>Brings back the energy for the time passed since the last call.</summary>
		public void UpdateEnergy()
		{
			long now = main.AppData.GetTimeMillis();
			if (energyTime_ > 0 && energy_ < GetEnergyMax()) {
				int points = (int)((now - energyTime_) / ENERGY_HEAL_TIME);
				energy_ = main.AppData.ClampMax(energy_ + points, GetEnergyMax());
				now = energyTime_ + points * ENERGY_HEAL_TIME;
			}
			energyTime_ = now;
		}

		/// <summary>A present the character leaves on the grounds: one of the keepsake items (category 1) at random; null when there is none.</summary>
		public game.DataPack RandomGift()
		{
			ItemData[] keepsakes = System.Array.FindAll(main.AppData.GetInstance().itemData_, i => i != null && i.category_ == 1);
			return keepsakes.Length == 0 ? null : new game.DataPack(keepsakes[main.Util.Random(keepsakes.Length)]);
		}

		public override void Write(OutputStream os)
		{
			base.Write(os);
			main.SaveData.WriteInts(os, new int[] { level_, energy_, tension_, auraLevel_, useAuraLevel_, useAuraType_ });
			main.SaveData.WriteInts(os, status_);
			StreamUtil.WriteLong(os, energyTime_);
		}

		public override void Read(InputStream s)
		{
			base.Read(s);
			int[] v = main.SaveData.ReadInts(s);
			level_ = v[0];
			energy_ = v[1];
			tension_ = v[2];
			auraLevel_ = v[3];
			useAuraLevel_ = v[4];
			useAuraType_ = v[5];
			status_ = main.SaveData.ReadInts(s);
			energyTime_ = StreamUtil.ReadLong(s);
		}

		/// <summary>Uses the aura the character has in the training under way.</summary>
		public void UseAura(int type)
		{
			useAuraType_ = type;
			useAuraLevel_ = auraLevel_;
			auraLevel_ = -1;
		}
	}
}
