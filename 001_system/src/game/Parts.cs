using data;
using java.io;
using main;

namespace game
{
	/// <summary>A part the team owns: a part model at a grade and level, with a feature.</summary>
	public class Parts
	{
		private readonly PartsData data_;
		public int modelId_;
		public int grade_;
		public int level_;
		public int feature_;
		public bool lock_;
		public bool new_ = true;
		public bool read_;

		public Parts(PartsData data, object x)
		{
			data_ = data;
			modelId_ = data.id_;
		}

		public PartsData GetData()
		{
			return data_;
		}

		public string GetName()
		{
			return data_.name_;
		}

		/// <summary>What the part is: its kind and grade.</summary>
		public string GetExplain()
		{
			return GetPartsType().name_ + " G" + (grade_ + 1);
		}

		public PartsTypeData GetPartsType()
		{
			return main.AppData.GetInstance().partsTypeData_[data_.type_];
		}

		/// <summary>The value of a performance at the part's grade and level: its row's base, plus the per-grade step times the grade, plus a fiftieth of the base a level; 0 when it has none.</summary>
		public int GetPerformance(int performanceId)
		{
			foreach (int[] p in data_.performance_) {
				if (p[0] == performanceId) {
					return p[1] + p[2] * grade_ + p[1] * level_ / 50;
				}
			}
			return 0;
		}

		public void Write(OutputStream os)
		{
			SaveData.WriteInts(os, new int[] { modelId_, grade_, level_, feature_, lock_ ? 1 : 0, new_ ? 1 : 0, read_ ? 1 : 0 });
		}

		public static Parts Read(InputStream s)
		{
			int[] v = SaveData.ReadInts(s);
			Parts p = new Parts(main.AppData.GetInstance().partsData_[v[0]], null);
			p.grade_ = v[1];
			p.level_ = v[2];
			p.feature_ = v[3];
			p.lock_ = v[4] != 0;
			p.new_ = v[5] != 0;
			p.read_ = v[6] != 0;
			return p;
		}

		/// <summary>Gives the part one of the features at random.</summary>
		public void SetRandomFeature()
		{
			feature_ = main.Util.Random(main.AppData.GetInstance().partsFeatureData_.Length);
		}

		public void SetGrade(int grade)
		{
			grade_ = System.Math.Clamp(grade, 0, data_.gradeMax_);
		}
	}
}
