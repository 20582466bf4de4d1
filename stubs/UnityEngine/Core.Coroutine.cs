// Stand-in for the Unity engine: coroutines and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float until;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting => Time.realtimeSinceStartup < until;
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => !predicate();
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => predicate();
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		internal float progressValue;
		public bool isDone => done;
		public float progress => progressValue;
		/// <summary>
		/// Stored only; Complete finishes regardless, whereas in Unity a false value holds a scene
		/// load at a progress of 0.9 until it is set back to true.
		/// </summary>
		public bool allowSceneActivation { get; set; } = true;
		internal void Complete()
		{
			if (done) return;
			done = true;
			progressValue = 1f;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, Fixed, Routine, Async, Custom }
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal readonly List<IEnumerator> stack = new List<IEnumerator>();
		internal Wait wait;
		internal int waitFrame;
		internal float waitUntil;
		internal object waitObject;
		internal bool done;
		internal Coroutine() { }
	}

	// the scheduler of all running coroutines
	internal static class Coroutines
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (Object.IsNull(owner) || owner.go == null || !owner.go.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + (owner?.name ?? "null") + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			c.stack.Add(routine);
			running.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in running.ToArray())
				if ((object)c.owner == (object)owner && !c.done && (match == null || match(c))) Finish(c);
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			c.stack.Clear();
			running.Remove(c);
		}

		// runs the coroutine until its next yield
		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				if (Object.IsNull(c.owner)) { Finish(c); return; }
				IEnumerator top = c.stack[c.stack.Count - 1];
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(c); return; }
				if (c.done) return;
				if (!more)
				{
					c.stack.RemoveAt(c.stack.Count - 1);
					if (c.stack.Count == 0) { Finish(c); return; }
					continue;
				}
				object y = top.Current;
				c.waitFrame = Time.frameCount;
				c.waitObject = null;
				switch (y)
				{
					case null: c.wait = Coroutine.Wait.Frame; return;
					case WaitForSeconds w: c.wait = Coroutine.Wait.Seconds; c.waitUntil = Time.time + w.seconds; return;
					case WaitForEndOfFrame _: c.wait = Coroutine.Wait.EndOfFrame; return;
					case WaitForFixedUpdate _: c.wait = Coroutine.Wait.Fixed; return;
					case Coroutine other: c.wait = Coroutine.Wait.Routine; c.waitObject = other; return;
					case AsyncOperation a: c.wait = Coroutine.Wait.Async; c.waitObject = a; return;
					case CustomYieldInstruction ci: c.wait = Coroutine.Wait.Custom; c.waitObject = ci; return;
					case IEnumerator nested: c.stack.Add(nested); continue;
					default: c.wait = Coroutine.Wait.Frame; return;
				}
			}
		}

		static bool Ready(Coroutine c)
		{
			if (c.waitFrame >= Time.frameCount) return false;
			switch (c.wait)
			{
				case Coroutine.Wait.Frame: return true;
				case Coroutine.Wait.Seconds: return Time.time >= c.waitUntil;
				case Coroutine.Wait.Routine: return ((Coroutine)c.waitObject).done;
				case Coroutine.Wait.Async: return ((AsyncOperation)c.waitObject).isDone;
				case Coroutine.Wait.Custom:
					try { return !((CustomYieldInstruction)c.waitObject).keepWaiting; }
					catch (Exception e) { Debug.LogException(e); return true; }
				default: return false;
			}
		}

		// after Update: coroutines waiting for a frame, seconds, another coroutine, an operation
		internal static void RunUpdatePhase()
		{
			foreach (Coroutine c in running.ToArray())
				if (!c.done && Ready(c)) Step(c);
		}
		internal static void RunPhase(Coroutine.Wait kind)
		{
			foreach (Coroutine c in running.ToArray())
				if (!c.done && c.wait == kind) Step(c);
		}
		internal static void RunEndOfFramePhase()
		{
			foreach (Coroutine c in running.ToArray())
				if (!c.done && c.wait == Coroutine.Wait.EndOfFrame && c.waitFrame <= Time.frameCount) Step(c);
		}
	}
}
