using System;
using System.Collections.Generic;
using System.Globalization;
using java.lang;

namespace main
{
	/// <summary>The game's small array, number and text helpers.</summary>
	public static class Util
	{
		private static readonly System.Random random_ = new System.Random();

		/// <summary>The ints of a Vector of JInteger.</summary>
		public static int[] IntegerVectorToIntAry(java.util.Vector v)
		{
			int[] a = new int[v.Size()];
			for (int i = 0; i < a.Length; i++) {
				a[i] = ((JInteger)v.ElementAt(i)).IntValue();
			}
			return a;
		}

		/// <summary>The eased value at time t (the framework's Graph.Easing).</summary>
		public static float Easing2(float from, float to, float duration, float t, float type)
		{
			return bririlin.unity.graph.Graph.Easing(from, to, duration, t, type);
		}

		public static int Easing2(int from, int to, int duration, int t, int type)
		{
			return bririlin.unity.graph.Graph.Easing(from, to, duration, t, type);
		}

		/// <summary>A random int in [0, n).</summary>
		public static int Random(int n)
		{
			return random_.Next(n);
		}

		/// <summary>The number of decimal digits of n (1 for 0).</summary>
		public static int GetNumFigures(int n)
		{
			return System.Math.Abs((long)n).ToString(CultureInfo.InvariantCulture).Length;
		}

		public static int Sum(int[] a)
		{
			int sum = 0;
			foreach (int v in a) {
				sum += v;
			}
			return sum;
		}

		public static int[] ArrayCopy(int[] src)
		{
			return (int[])src.Clone();
		}

		public static int[][] ArrayCopy(int[][] src)
		{
			return Array.ConvertAll(src, a => a == null ? null : ArrayCopy(a));
		}

		public static void ArrayInit<T>(T[] a, T value)
		{
			Array.Fill(a, value);
		}

		public static void ArrayInit<T>(T[][] a, T value)
		{
			foreach (T[] row in a) {
				Array.Fill(row, value);
			}
		}

		/// <summary>Swaps the elements at a and b.</summary>
		public static void ArrayChange<T>(IList<T> list, int a, int b)
		{
			T t = list[a];
			list[a] = list[b];
			list[b] = t;
		}

		/// <summary>"1,2,3" as {1, 2, 3}; "" as {}.</summary>
		public static int[] GetIntArray(string s)
		{
			return s.Length == 0 ? new int[0] : Array.ConvertAll(s.Split(','), v => int.Parse(v.Trim(), CultureInfo.InvariantCulture));
		}

		/// <summary>"1,2;3,4" as {{1, 2}, {3, 4}}.</summary>
		public static int[][] GetInt2Array(string s)
		{
			return s.Length == 0 ? new int[0][] : Array.ConvertAll(s.Split(';'), GetIntArray);
		}
	}
}
