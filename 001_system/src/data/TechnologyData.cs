using bririlin.unity.util;
using java.io;

namespace data
{
	public class TechnologyData : TableData
	{
		public int level_;
		public int levelLimit_;

		/// <summary>The level research can raise it to; 0 while it is not open (state 0).</summary>
		public int GetLevelLimit(object arg)
		{
			return state_ == 0 ? 0 : levelLimit_;
		}

		public override void Write(OutputStream os)
		{
			base.Write(os);
			StreamUtil.WriteInt(os, level_);
		}

		public override void Read(InputStream s)
		{
			base.Read(s);
			level_ = StreamUtil.ReadInt(s);
		}
	}
}
