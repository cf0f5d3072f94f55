using System;
using System.Collections.Generic;

namespace bririlin.unity.util
{
	public static class ArrayUtil
	{
		/// <summary>Sorts keeping the order of equal elements.</summary>
		public static void Sort<T>(T[] array, Comparison<T> compare)
		{
			List<T> list = new List<T>(array);
			Sort(list, compare);
			list.CopyTo(array);
		}

		public static void Sort<T>(List<T> list, Comparison<T> compare)
		{
			List<T> sorted = new List<T>(list);
			int[] order = new int[sorted.Count];
			for (int i = 0; i < order.Length; i++) {
				order[i] = i;
			}
			Array.Sort(order, (a, b) => {
				int c = compare(list[a], list[b]);
				return c != 0 ? c : a - b;
			});
			for (int i = 0; i < order.Length; i++) {
				list[i] = sorted[order[i]];
			}
		}

		/// <summary>The index of value in array, or -1.</summary>
		public static int Search(int[] array, int value)
		{
			return Array.IndexOf(array, value);
		}
	}
}
