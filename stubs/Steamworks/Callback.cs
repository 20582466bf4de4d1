// Stand-in for Steamworks.NET's Callback<T> (results delivered on SteamAPI.RunCallbacks).
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public sealed class Callback<T> : IDisposable
	{
		public delegate void DispatchDelegate(T param);

		static readonly List<Callback<T>> registered = new List<Callback<T>>();
		DispatchDelegate func;

		/// <summary>
		/// bGameServer is ignored here; Steamworks.NET uses it to take the callback from
		/// game-server dispatch instead of the client's.
		/// </summary>
		public Callback(DispatchDelegate func, bool bGameServer = false)
		{
			Register(func);
		}

		public static Callback<T> Create(DispatchDelegate func)
		{
			return new Callback<T>(func);
		}

		public void Register(DispatchDelegate func)
		{
			this.func = func;
			lock (registered)
				if (!registered.Contains(this))
					registered.Add(this);
		}

		public void Unregister()
		{
			lock (registered)
				registered.Remove(this);
		}

		public void Dispose()
		{
			Unregister();
		}

		internal static void Dispatch(T param)
		{
			Callback<T>[] list;
			lock (registered)
				list = registered.ToArray();
			foreach (Callback<T> c in list)
				c.func?.Invoke(param);
		}
	}

	// queued results, handed out by SteamAPI.RunCallbacks
	internal static class CallbackQueue
	{
		static readonly Queue<Action> pending = new Queue<Action>();

		public static void Post<T>(T param)
		{
			lock (pending)
				pending.Enqueue(() => Callback<T>.Dispatch(param));
		}

		public static void RunAll()
		{
			while (true)
			{
				Action next;
				lock (pending)
				{
					if (pending.Count == 0)
						return;
					next = pending.Dequeue();
				}
				next();
			}
		}
	}
}
