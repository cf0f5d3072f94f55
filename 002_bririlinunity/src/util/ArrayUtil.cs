using System;
using System.Collections.Generic;
using System.Linq;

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
			// OrderBy is a stable sort.
			List<T> sorted = list.OrderBy(x => x, Comparer<T>.Create(compare)).ToList();
			list.Clear();
			list.AddRange(sorted);
		}

		/// <summary>The index of value in array, or -1.</summary>
		public static int Search(int[] array, int value)
		{
			return Array.IndexOf(array, value);
		}
	}
}
