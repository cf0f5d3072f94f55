/*
 * Keeps a save record as three fixed-size slot arrays and writes each as a count followed by its
 * values through StreamUtil: ints, then longs, then strings. Read must consume that same order.
 * WriteInts and ReadInts are public helpers for the count-prefixed int run.
 */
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
			// Strings start empty rather than null, so a fresh record writes empty text.
			for (int i = 0; i < strsNum; i++) {
				strs[i] = "";
			}
		}

		public void Write(OutputStream os)
		{
			WriteInts(os, ints);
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
			int[] v = ReadInts(s);
			// Copies only as many ints as both arrays hold; for example, 5 saved ints into 3 slots
			// keep the first 3.
			System.Array.Copy(v, ints, System.Math.Min(v.Length, ints.Length));
			int n = StreamUtil.ReadInt(s);
			// Every saved long is read, even past the array's end, so the stream stays aligned for
			// the strings that follow.
			for (int i = 0; i < n; i++) {
				long l = StreamUtil.ReadLong(s);
				if (i < lngs.Length) lngs[i] = l;
			}
			n = StreamUtil.ReadInt(s);
			for (int i = 0; i < n; i++) {
				string str = StreamUtil.ReadString(s);
				if (i < strs.Length) strs[i] = str;
			}
		}

		public static void WriteInts(OutputStream os, int[] a)
		{
			StreamUtil.WriteInt(os, a.Length);
			foreach (int v in a) {
				StreamUtil.WriteInt(os, v);
			}
		}

		public static int[] ReadInts(InputStream s)
		{
			int[] a = new int[StreamUtil.ReadInt(s)];
			for (int i = 0; i < a.Length; i++) {
				a[i] = StreamUtil.ReadInt(s);
			}
			return a;
		}
	}
}
