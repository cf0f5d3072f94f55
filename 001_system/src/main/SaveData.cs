using bririlin.unity.util;
using java.io;

namespace main
{
	/// <summary>A save record: numbered int, long and string slots.</summary>
	public class SaveData
	{
		public int[] ints;
		public long[] lngs;
		public string[] strs;

		public SaveData(int intsNum, int lngsNum, int strsNum)
		{
			ints = new int[intsNum];
			lngs = new long[lngsNum];
			strs = new string[strsNum];
			for (int i = 0; i < strsNum; i++) {
				strs[i] = "";
			}
		}

		public void Write(OutputStream os)
		{
			StreamUtil.WriteInt(os, ints.Length);
			foreach (int v in ints) {
				StreamUtil.WriteInt(os, v);
			}
			StreamUtil.WriteInt(os, lngs.Length);
			foreach (long v in lngs) {
				StreamUtil.WriteLong(os, v);
			}
			StreamUtil.WriteInt(os, strs.Length);
			foreach (string v in strs) {
				StreamUtil.WriteString(os, v);
			}
		}

		/// <summary>Reads what Write wrote; slots a save of another size lacks keep their values, extra ones are skipped.</summary>
		public void Read(InputStream s)
		{
			int n = StreamUtil.ReadInt(s);
			for (int i = 0; i < n; i++) {
				int v = StreamUtil.ReadInt(s);
				if (i < ints.Length) ints[i] = v;
			}
			n = StreamUtil.ReadInt(s);
			for (int i = 0; i < n; i++) {
				long v = StreamUtil.ReadLong(s);
				if (i < lngs.Length) lngs[i] = v;
			}
			n = StreamUtil.ReadInt(s);
			for (int i = 0; i < n; i++) {
				string v = StreamUtil.ReadString(s);
				if (i < strs.Length) strs[i] = v;
			}
		}
	}
}
