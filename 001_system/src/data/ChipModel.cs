using bririlin.unity.util;
using java.io;

namespace data
{
	/// <summary>A building or map piece that can be put on the team's ground: its size, build time and levels.</summary>
	public class ChipModel : TableData
	{
		public string explain_;
		public int sort_;
		public int frame_;
		public int width_ = 1;
		public int height_ = 1;
		public int collisionType_ = -1;
		public int levelMax_ = 1;
		public long buildTime_;
		public int[] terrainTable_ = new int[0];
		/// <summary>Buildings of the model ready to be placed, and the money each costs to build.</summary>
		public int stock_;
		public int price_;

		/// <summary>Flag of a model that yields a crop.</summary>
		public const long FLAG_PRODUCT = 0x100;

		public bool IsProduct()
		{
			return Check(FLAG_PRODUCT);
		}

		public int GetWidthNum()
		{
			return width_;
		}

		public int GetHeightNum()
		{
			return height_;
		}

		public int GetLevelMax()
		{
			return levelMax_;
		}

		public void PushStock(int count, int x, string s)
		{
			stock_ += count;
		}

		/// <summary>The sprite of the model's picture n in resGame_.</summary>
		public int GetSebId(int n)
		{
			return id_ % 64;
		}

		public bririlin.unity.ui.Seb GetSeb()
		{
			return main.AppData.GetInstance().resGame_.seb[GetSebId(0)];
		}

		public long GetBuildTime()
		{
			return buildTime_;
		}

		public override void Write(OutputStream os)
		{
			base.Write(os);
			StreamUtil.WriteInt(os, stock_);
		}

		public override void Read(InputStream s)
		{
			base.Read(s);
			stock_ = StreamUtil.ReadInt(s);
		}
	}
}
