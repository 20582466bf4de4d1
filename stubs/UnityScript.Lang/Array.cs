// Stand-in for UnityScript.Lang.Array (the untyped growable array of UnityScript).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	[Serializable]
	public class Array : IList
	{
		readonly List<object> items = new List<object>();

		public Array()
		{
		}

		// an array of length nulls
		public Array(int length)
		{
			for (int i = 0; i < length; i++)
				items.Add(null);
		}

		public Array(params object[] values)
		{
			items.AddRange(values);
		}

		public Array(IEnumerable values)
		{
			foreach (object o in values)
				items.Add(o);
		}

		// growing fills with nulls, shrinking drops the tail
		public int length
		{
			get => items.Count;
			set
			{
				if (value < items.Count)
					items.RemoveRange(value, items.Count - value);
				while (items.Count < value)
					items.Add(null);
			}
		}

		public int Count => items.Count;

		public object this[int index]
		{
			get => items[index];
			set => items[index] = value;
		}

		public int Add(object value)
		{
			items.Add(value);
			return items.Count - 1;
		}

		// appends and returns the new length
		public int Push(object value)
		{
			items.Add(value);
			return items.Count;
		}

		public object Pop()
		{
			object last = items[items.Count - 1];
			items.RemoveAt(items.Count - 1);
			return last;
		}

		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		public void Remove(object value)
		{
			items.Remove(value);
		}

		public void Clear()
		{
			items.Clear();
		}

		public bool Contains(object value)
		{
			return items.Contains(value);
		}

		public int IndexOf(object value)
		{
			return items.IndexOf(value);
		}

		public void Insert(int index, object value)
		{
			items.Insert(index, value);
		}

		// a typed System.Array of the elements
		public System.Array ToBuiltin(Type type)
		{
			System.Array result = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++)
				result.SetValue(items[i], i);
			return result;
		}

		public string Join(string separator)
		{
			return string.Join(separator, items);
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}

		public void CopyTo(System.Array array, int index)
		{
			((ICollection)items).CopyTo(array, index);
		}

		bool IList.IsFixedSize => false;
		bool IList.IsReadOnly => false;
		bool ICollection.IsSynchronized => false;
		object ICollection.SyncRoot => this;

		public override string ToString()
		{
			return Join(",");
		}
	}
}
