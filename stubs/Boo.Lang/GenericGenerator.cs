// Stand-in for Boo.Lang.GenericGenerator<T> and GenericGeneratorEnumerator<T> (the Boo generator runtime).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	// a generator: each GetEnumerator call starts a fresh run
	[Serializable]
	public abstract class GenericGenerator<T> : IEnumerable<T>
	{
		public abstract IEnumerator<T> GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public override string ToString()
		{
			return "generator(" + typeof(T).FullName + ")";
		}
	}

	// the state machine a compiled generator derives from: MoveNext switches on _state
	[Serializable]
	public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
	{
		protected T _current;
		protected int _state;

		public GenericGeneratorEnumerator()
		{
			_state = 0;
		}

		public T Current => _current;

		object IEnumerator.Current => _current;

		public abstract bool MoveNext();

		public void Reset()
		{
			throw new NotSupportedException("a generator can't be reset");
		}

		public void Dispose()
		{
		}

		// moves to newState and yields value
		protected bool Yield(int newState, T value)
		{
			_state = newState;
			_current = value;
			return true;
		}

		// moves to newState and yields the default value (a frame wait for a coroutine)
		protected bool YieldDefault(int newState)
		{
			_state = newState;
			_current = default(T);
			return true;
		}
	}
}
