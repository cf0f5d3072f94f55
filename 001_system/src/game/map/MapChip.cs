using data;

namespace game.map
{
	/// <summary>One cell of a map's grid: a footprint 60 wide and 30 deep, its model (plain ground has no collision) and flags (256 destructible).</summary>
	public class MapChip
	{
		public const int WIDTH = 60;
		public const int HEIGHT = 30;
		public static readonly ChipModel GROUND = new ChipModel();

		public int xi_;
		public int yi_;
		public float drawX_;
		public float drawY_;
		public ChipModel model_ = GROUND;
		public int frame_;
		public int flag_;

		public int GetXi()
		{
			return xi_;
		}

		public int GetYi()
		{
			return yi_;
		}

		public ChipModel GetModel()
		{
			return model_;
		}

		public int GetFrame()
		{
			return frame_;
		}

		public float GetDrawX()
		{
			return drawX_;
		}

		public float GetDrawY()
		{
			return drawY_;
		}

		public bool Check(int flag)
		{
			return (flag_ & flag) != 0;
		}
	}
}
