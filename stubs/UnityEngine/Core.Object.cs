// Stand-in for the Unity engine: Object, the base of every engine object (identity, null-equality, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Object
	{
		static int lastId;
		internal int instanceId = ++lastId;
		internal bool destroyed;
		string objectName = "";

		public string name
		{
			get { if (this is Component c && (object)c.go != null) return c.go.name; return objectName; }
			set { if (this is Component c && (object)c.go != null) c.go.name = value; else objectName = value ?? ""; }
		}

		public int GetInstanceID() { return instanceId; }
		public override int GetHashCode() { return instanceId; }
		public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

		// a field-by-field copy with a new identity (used by Instantiate)
		internal Object CloneRaw()
		{
			Object o = (Object)MemberwiseClone();
			o.instanceId = ++lastId;
			o.destroyed = false;
			return o;
		}

		internal static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public override bool Equals(object other)
		{
			if (other == null) return destroyed;
			if (other is Object o) return this == o;
			return false;
		}

		// Instantiate: clones a GameObject hierarchy (or a component's), or any other object
		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, default, default, false); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false, default, default, false); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, parent, instantiateInWorldSpace, default, default, false); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, true, position, rotation, true); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, true, position, rotation, true); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false, default, default, false); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, false, default, default, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent, worldPositionStays, default, default, false); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, true, position, rotation, true); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, true, position, rotation, true); }

		// Destroy happens at the end of the frame (or after t game seconds)
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			EngineLoop.QueueDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }
		/// <summary>
		/// allowDestroyingAssets is ignored here, while Unity refuses to destroy an asset unless it
		/// is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { EngineLoop.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.go;
			if (IsNull(go)) return;
			// This marks the root of the object's hierarchy, while Unity applies DontDestroyOnLoad
			// only to root objects and warns when given a child.
			go.transform.root.gameObject.dontDestroy = true;
		}

		// Find: only objects active in the scene (no prefab assets)
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EngineLoop.FindAll(type, true)) return o;
			return null;
		}
		public static Object[] FindObjectsOfType(Type type) { return EngineLoop.FindAll(type, false).ToArray(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<Object> all = EngineLoop.FindAll(typeof(T), false);
			T[] result = new T[all.Count];
			for (int i = 0; i < result.Length; i++) result[i] = (T)all[i];
			return result;
		}
	}
}
