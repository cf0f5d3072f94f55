using java.lang;

namespace main
{
	/// <summary>The game's small array and number helpers.</summary>
	public static class Util
	{
		/// <summary>The ints of a Vector of JInteger.</summary>
		public static int[] IntegerVectorToIntAry(java.util.Vector v)
		{
			int[] a = new int[v.Size()];
			for (int i = 0; i < a.Length; i++) {
				a[i] = ((JInteger)v.ElementAt(i)).IntValue();
			}
			return a;
		}
	}
}
