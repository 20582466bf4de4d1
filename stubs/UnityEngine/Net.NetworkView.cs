// Stand-in for Unity's legacy networking: NetworkView (RPC dispatch, state synchronization, scope) and the networkView shortcuts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public sealed class NetworkView : Behaviour
	{
		static readonly List<NetworkView> all = new List<NetworkView>();

		public Component observed;
		public NetworkStateSynchronization stateSynchronization = NetworkStateSynchronization.ReliableDeltaCompressed;
		public int group;

		// a view built with its GameObject gets a scene id from its place in the hierarchy (the same in
		// every process); a clone or a view added later stays unassigned until viewID is set
		NetworkViewID id;
		bool idSet, attached, cloneOrLate;
		HashSet<int> outOfScope = new HashSet<int>();
		byte[] lastSent;

		public NetworkViewID viewID
		{
			get
			{
				if (!idSet) AssignSceneIDs();
				return id;
			}
			set { id = value; idSet = true; lastSent = null; }
		}
		public NetworkPlayer owner => viewID.owner;
		public bool isMine => viewID.isMine;

		public bool SetScope(NetworkPlayer player, bool relevancy)
		{
			bool was = !outOfScope.Contains(player.index);
			if (relevancy) outOfScope.Remove(player.index); else outOfScope.Add(player.index);
			if (relevancy && !was) lastSent = null;
			return was;
		}
		internal bool InScope(int player) => !outOfScope.Contains(player);

		public void RPC(string name, RPCMode mode, params object[] args) { NetHub.SendRpc(this, name, mode, -1, args); }
		public void RPC(string name, NetworkPlayer target, params object[] args) { NetHub.SendRpc(this, name, null, target.index, args); }

		public static NetworkView Find(NetworkViewID viewID)
		{
			if (viewID.id == 0) return null;
			NetworkView found = null;
			foreach (var v in all.ToArray())
			{
				if (v.destroyed || v.gameObject == null || v.InPrefab() || v.viewID != viewID) continue;
				if (v.gameObject.activeInHierarchy) return v;
				found ??= v;
			}
			return found;
		}

		internal static List<NetworkView> Live()
		{
			var r = new List<NetworkView>();
			foreach (var v in all) if (!v.destroyed && v.gameObject != null && !v.InPrefab()) r.Add(v);
			return r;
		}

		protected internal override void EngineAttached()
		{
			// a clone arrives with the original's fields already copied
			if (attached) { cloneOrLate = true; idSet = false; id = default; outOfScope = new HashSet<int>(); lastSent = null; }
			attached = true;
			all.Add(this);
		}
		protected internal override void EngineDetached() { all.Remove(this); }

		// in attach order, so that equal paths get their ids in the same order in every process
		static void AssignSceneIDs()
		{
			foreach (var v in all.ToArray())
			{
				if (v.idSet || v.cloneOrLate || v.destroyed || v.gameObject == null || v.InPrefab() || v.IsClone()) continue;
				v.id = v.SceneID();
				v.idSet = true;
			}
		}

		// a view of a prefab asset (kept outside the scene) takes no part
		bool InPrefab()
		{
			var t = transform;
			while (t.parent != null) t = t.parent;
			return t.gameObject.isPrefab;
		}

		bool IsClone()
		{
			for (var t = transform; t != null; t = t.parent)
				if (t.name.EndsWith("(Clone)")) return true;
			return false;
		}

		// the id of a view built with the scene: a hash of its path, its index among the views of its
		// object and the level prefix; equal paths are told apart by their order
		NetworkViewID SceneID()
		{
			var path = new StringBuilder();
			for (var t = transform; t != null; t = t.parent) path.Insert(0, "/" + t.name + "[" + t.GetSiblingIndex() + "]");
			var views = gameObject.GetComponents<NetworkView>();
			path.Append('#').Append(Array.IndexOf(views, this)).Append('@').Append(Network.levelPrefix);
			string key = path.ToString();
			uint h = 2166136261;
			foreach (char ch in key) h = (h ^ ch) * 16777619;
			int n = (int)(h % (NetHub.AllocatedBase - 1)) + 1;
			while (true)
			{
				bool taken = false;
				foreach (var v in all)
					if (v != this && v.idSet && v.id.id == n && v.id.ownerIndex == 0) { taken = true; break; }
				if (!taken) break;
				n = n % (NetHub.AllocatedBase - 1) + 1;
			}
			return new NetworkViewID(n, 0);
		}

		internal static void ResetDeltas() { foreach (var v in all) v.lastSent = null; }

		// ReliableDeltaCompressed sends only what changed
		internal bool Changed(byte[] bytes)
		{
			if (stateSynchronization != NetworkStateSynchronization.ReliableDeltaCompressed) return true;
			if (lastSent != null && lastSent.AsSpan().SequenceEqual(bytes)) return false;
			lastSent = bytes;
			return true;
		}

		// calls OnSerializeNetworkView on the observed component (or the first one that has it);
		// an observed Transform streams its position and rotation
		internal bool Serialize(BitStream stream, NetworkMessageInfo info)
		{
			Component target = observed;
			if (Object.IsNull(target))
			{
				target = null;
				foreach (var c in gameObject.GetComponents<MonoBehaviour>())
					if (FindSerialize(c.GetType()) != null) { target = c; break; }
				if (target == null) return false;
			}
			if (target is Transform t)
			{
				Vector3 p = t.localPosition;
				Quaternion r = t.localRotation;
				stream.Serialize(ref p);
				stream.Serialize(ref r);
				if (stream.isReading) { t.localPosition = p; t.localRotation = r; }
				return true;
			}
			var m = FindSerialize(target.GetType());
			if (m == null) return false;
			try { m.Invoke(target, new object[] { stream, info }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			return true;
		}

		static readonly Dictionary<Type, MethodInfo> serializeCache = new Dictionary<Type, MethodInfo>();
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static MethodInfo FindSerialize(Type type)
		{
			if (serializeCache.TryGetValue(type, out var m)) return m;
			for (var k = type; k != null && m == null; k = k.BaseType)
				foreach (var x in k.GetMethods(AnyInstance))
				{
					var ps = x.GetParameters();
					if (x.Name == "OnSerializeNetworkView" && ps.Length == 2 && ps[0].ParameterType == typeof(BitStream)) { m = x; break; }
				}
			serializeCache[type] = m;
			return m;
		}

		static readonly Dictionary<(Type, string), List<MethodInfo>> rpcCache = new Dictionary<(Type, string), List<MethodInfo>>();

		static List<MethodInfo> RpcMethods(Type type, string name)
		{
			if (rpcCache.TryGetValue((type, name), out var list)) return list;
			list = new List<MethodInfo>();
			for (var k = type; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
				foreach (var m in k.GetMethods(AnyInstance))
					if (m.Name == name && m.IsDefined(typeof(RPCAttribute), true) && !m.IsAbstract) list.Add(m);
			rpcCache[(type, name)] = list;
			return list;
		}

		// runs the [RPC] method of that name on every script of this object; a trailing
		// NetworkMessageInfo parameter gets info; an IEnumerator result runs as a coroutine
		internal void InvokeRpc(string name, object[] args, NetworkMessageInfo info)
		{
			if (destroyed || gameObject == null) return;
			bool found = false;
			foreach (var mb in gameObject.GetComponents<MonoBehaviour>())
			{
				if (Object.IsNull(mb)) continue;
				foreach (var m in RpcMethods(mb.GetType(), name))
				{
					var call = Arguments(m.GetParameters(), args, info);
					if (call == null) continue;
					found = true;
					try
					{
						if (m.Invoke(mb, call) is IEnumerator e) mb.StartCoroutine(e);
					}
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
					break;
				}
			}
			if (!found) Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + gameObject.name + "' with matching parameters");
		}

		static object[] Arguments(ParameterInfo[] ps, object[] args, NetworkMessageInfo info)
		{
			int n = args.Length;
			bool withInfo = ps.Length == n + 1 && ps[n].ParameterType == typeof(NetworkMessageInfo);
			if (ps.Length != n && !withInfo) return null;
			var call = new object[ps.Length];
			for (int i = 0; i < n; i++)
			{
				var pt = ps[i].ParameterType;
				var a = args[i];
				if (a == null) { if (pt.IsValueType) return null; continue; }
				if (pt.IsInstanceOfType(a)) { call[i] = a; continue; }
				try
				{
					if (pt.IsEnum && a is IConvertible) call[i] = Enum.ToObject(pt, a);
					else if (pt.IsPrimitive && a is IConvertible) call[i] = Convert.ChangeType(a, pt);
					else return null;
				}
				catch (Exception) { return null; }
			}
			if (withInfo) call[n] = info;
			return call;
		}
	}

	public partial class Component
	{
		public NetworkView networkView => GetComponent<NetworkView>();
	}

	public partial class GameObject
	{
		public NetworkView networkView => GetComponent<NetworkView>();
	}
}
