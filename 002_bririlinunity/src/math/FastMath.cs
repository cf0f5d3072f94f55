using System;

namespace bririlin.unity.math
{
	/// <summary>Sine and cosine of whole degrees from a table, and a float square root.</summary>
	public static class FastMath
	{
		private static readonly float[] SIN = MakeTable();

		private static float[] MakeTable()
		{
			float[] table = new float[360];
			for (int i = 0; i < table.Length; i++) {
				table[i] = (float)Math.Sin(i * Math.PI / 180);
			}
			return table;
		}

		public static float Sin(int degrees)
		{
			return SIN[((degrees % 360) + 360) % 360];
		}

		public static float Cos(int degrees)
		{
			return Sin(degrees + 90);
		}

		public static float Sqrt(float v)
		{
			return (float)Math.Sqrt(v);
		}
	}
}
