/*
 * Java-named methods over List, so list code reads as Java does; the non-generic Vector holds
 * objects.
 */
using System.Collections.Generic;

namespace java.util
{
	/// <summary>Java's Vector on a List.</summary>
	public class Vector<T> : List<T>
	{
		public void AddElement(T o)
		{
			Add(o);
		}

		public T ElementAt(int i)
		{
			return this[i];
		}

		/// <summary>
		/// On an empty vector this throws, as the indexer does.
		/// </summary>
		public T FirstElement()
		{
			return this[0];
		}

		public int Size()
		{
			return Count;
		}

		public void RemoveAllElements()
		{
			Clear();
		}

		public void RemoveElementAt(int i)
		{
			RemoveAt(i);
		}
	}

	public class Vector : Vector<object>
	{
	}
}
