// Stand-in for UnityScript.Lang.UnityRuntimeServices (the loop helpers of compiled UnityScript).
using System;
using System.Collections;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static readonly IEnumerator EmptyEnumerator = new object[0].GetEnumerator();

		// enumerator for a UnityScript for-in loop; over a list it lets Update write back
		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj == null)
				return EmptyEnumerator;
			if (obj is IList list && !list.IsFixedSize)
				return new ListUpdateableEnumerator(list);
			if (obj is IEnumerator e)
				return e;
			if (obj is IEnumerable en)
				return en.GetEnumerator();
			throw new ArgumentException("cannot iterate over " + obj.GetType().FullName);
		}

		// writes a loop variable's new value back into the list being iterated (no-op otherwise)
		public static void Update(IEnumerator e, object newValue)
		{
			if (e is ListUpdateableEnumerator u)
				u.Update(newValue);
		}

		sealed class ListUpdateableEnumerator : IEnumerator
		{
			readonly IList list;
			int index = -1;

			public ListUpdateableEnumerator(IList list)
			{
				this.list = list;
			}

			public object Current => list[index];

			public bool MoveNext()
			{
				index++;
				return index < list.Count;
			}

			public void Reset()
			{
				index = -1;
			}

			public void Update(object newValue)
			{
				list[index] = newValue;
			}
		}
	}
}
