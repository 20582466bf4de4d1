// Stand-in for the Unity engine: Instantiate's copy of an object or of a whole GameObject hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3 pos, Quaternion rot, bool setPose)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src == null)
			{
				Object copy = original.CloneRaw();
				map[original] = copy;
				FixFields(copy, map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Transform srcT = src.transformRef;
			Vector3 worldPos = srcT.position;
			Quaternion worldRot = srcT.rotation;
			GameObject root = CloneTree(src, map);
			root.name = src.name + "(Clone)";
			foreach (object o in new List<object>(map.Values))
				if (o is Component c) FixFields(c, map, 0);

			Transform t = root.transformRef;
			if (parent != null)
			{
				t.parentRef = parent;
				parent.children.Add(t);
			}
			if (setPose) { t.position = pos; t.rotation = rot; }
			else if (parent == null || worldSpace) { t.position = worldPos; t.rotation = worldRot; }

			Register(root);
			if (root.activeInHierarchy) EngineLoop.Activate(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(true);
			g.name = src.name;
			g.tag = src.tag;
			g.layer = src.layer;
			g.activeFlag = src.activeFlag;
			map[src] = g;
			foreach (Component c in src.components)
			{
				if (c.destroyed) continue;
				Component copy = (Component)c.CloneRaw();
				copy.go = g;
				if (copy is Transform ct)
				{
					ct.children = new List<Transform>();
					ct.parentRef = null;
					g.transformRef = ct;
				}
				if (copy is MonoBehaviour b) b.awoken = b.isOn = b.started = b.startQueued = false;
				g.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transformRef.children)
			{
				if (child.destroyed) continue;
				GameObject cg = CloneTree(child.go, map);
				cg.transformRef.parentRef = g.transformRef;
				g.transformRef.children.Add(cg.transformRef);
			}
			return g;
		}

		static void Register(GameObject g)
		{
			EngineLoop.RegisterObject(g);
			foreach (Component c in g.components) EngineLoop.Attach(c);
			foreach (Transform t in g.transformRef.children) Register(t.go);
		}

		// fields: references into the cloned hierarchy are remapped; arrays, lists and [Serializable] objects are copied
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly HashSet<string> engineFields = new HashSet<string> { "go", "destroyed", "instanceId", "objectName", "awoken", "isOn", "started", "startQueued", "parentRef", "children", "components", "transformRef" };
		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static FieldInfo[] FieldsOf(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] fs)) return fs;
			var list = new List<FieldInfo>();
			for (Type k = type; k != null && k != typeof(object); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (k.Assembly == typeof(Object).Assembly && engineFields.Contains(f.Name) && (k == typeof(Object) || k == typeof(GameObject) || k == typeof(Component) || k == typeof(MonoBehaviour) || k == typeof(Transform))) continue;
					if (Plain(f.FieldType)) continue;
					list.Add(f);
				}
			fs = list.ToArray();
			fieldCache[type] = fs;
			return fs;
		}
		static bool Plain(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsPointer) return true;
			if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Quaternion) || t == typeof(Color) || t == typeof(Rect)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || typeof(Type).IsAssignableFrom(t)) return true;
			return false;
		}

		/// <summary>
		/// Every instance field of a copy is carried over, private and non-serialized ones
		/// included, since CloneRaw copies the object whole; Unity's Instantiate copies only
		/// serialized fields and leaves the others at their initializer values.
		/// </summary>
		static void FixFields(object obj, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in FieldsOf(obj.GetType()))
			{
				if (f.IsInitOnly && f.FieldType.IsValueType) continue;
				object v = f.GetValue(obj);
				// A null field stays null in the copy; for a [Serializable] class field Unity's
				// serializer would give the clone a new empty instance.
				if (v == null) continue;
				object nv = Copy(v, map, depth + 1);
				if (!ReferenceEquals(nv, v) || f.FieldType.IsValueType) f.SetValue(obj, nv);
			}
		}

		static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (Plain(t)) return v;
			if (depth > 12) return v;
			if (t.IsValueType)
			{
				if (t.IsGenericType || t.Namespace == "System") return v;
				FixFields(v, map, depth);
				return v;
			}
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Array a)
			{
				Array na = (Array)a.Clone();
				map[v] = na;
				if (!Plain(t.GetElementType()) && a.Rank == 1)
					for (int i = 0; i < na.Length; i++) na.SetValue(Copy(na.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t, v);
				map[v] = nl;
				if (!Plain(t.GetGenericArguments()[0]))
					for (int i = 0; i < nl.Count; i++) nl[i] = Copy(nl[i], map, depth + 1);
				return nl;
			}
			// Other collections, such as Dictionary or HashSet, get a new instance holding the
			// same elements, not remapped; Unity does not serialize these, so its clone gets the
			// field initializer's value.
			if (t.Namespace == "System.Collections.Generic")
			{
				foreach (ConstructorInfo ci in t.GetConstructors())
				{
					ParameterInfo[] ps = ci.GetParameters();
					if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(t) && ps[0].ParameterType != typeof(object))
					{
						try { object copy = ci.Invoke(new[] { v }); map[v] = copy; return copy; } catch { }
					}
				}
				return v;
			}
			if (t.IsSerializable && t.Assembly != typeof(object).Assembly && !t.IsCOMObject)
			{
				object copy = memberwise.Invoke(v, null);
				map[v] = copy;
				FixFields(copy, map, depth);
				return copy;
			}
			return v;
		}
	}
}
