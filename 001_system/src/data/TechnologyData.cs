using bririlin.unity.util;
using java.io;

namespace data
{
	public class TechnologyData : TableData
	{
		public int level_;
		public int levelLimit_;

		public int GetLevelLimit(object arg)
		{
			return levelLimit_;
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
