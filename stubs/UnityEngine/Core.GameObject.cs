// Stand-in for the Unity engine: GameObject (components, activity, tags, layers, find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformRef;
		internal bool activeFlag = true;
		internal bool dontDestroy;
		internal bool isPrefab;
		string tagName = "Untagged";
		/// <summary>
		/// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for any
		/// other value.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transformRef = new Transform();
			AttachInternal(transformRef);
			EngineLoop.RegisterObject(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}
		// used by Instantiate: no transform, no registration
		internal GameObject(bool raw) { }

		internal void AttachInternal(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public Transform transform => transformRef;
		public GameObject gameObject => this;

		public string tag
		{
			get { return tagName; }
			// Here any non-empty string is taken as the tag, and null or empty becomes Untagged;
			// Unity instead throws when the tag is not one defined in the project.
			set { tagName = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}
		/// <summary>
		/// This is a plain string comparison, while Unity logs an error when the given tag is not
		/// defined.
		/// </summary>
		public bool CompareTag(string tag) { return tagName == tag; }

		// activity
		public bool activeSelf => activeFlag;
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed) return false;
				Transform t = transformRef;
				while (t != null)
				{
					GameObject g = t.go;
					if (!g.activeFlag) return false;
					if (t.parentRef == null && g.isPrefab) return false;
					t = t.parentRef;
				}
				return true;
			}
		}
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}
		public void SetActive(bool value)
		{
			if (destroyed || activeFlag == value) return;
			bool was = activeInHierarchy;
			activeFlag = value;
			bool now = activeInHierarchy;
			if (was == now) return;
			if (now) EngineLoop.Activate(this);
			else EngineLoop.Deactivate(this);
		}
		public void SetActiveRecursively(bool state)
		{
			if (destroyed) return;
			bool was = activeInHierarchy;
			SetFlagRecursively(this, state);
			bool now = activeInHierarchy;
			if (was && !now) EngineLoop.Deactivate(this);
			else if (now) EngineLoop.Activate(this);
		}
		static void SetFlagRecursively(GameObject g, bool state)
		{
			g.activeFlag = state;
			foreach (Transform c in g.transformRef.children.ToArray()) SetFlagRecursively(c.go, state);
		}

		// components
		public Component AddComponent(Type componentType) { return EngineLoop.AddComponent(this, componentType); }
		public T AddComponent<T>() where T : Component { return (T)EngineLoop.AddComponent(this, typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = EngineLoop.FindType(className);
			if (t == null) { Debug.LogError("AddComponent: no script class named '" + className + "'"); return null; }
			return AddComponent(t);
		}

		public Component GetComponent(Type type)
		{
			if (type == null) return null;
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { return GetComponent(EngineLoop.FindType(type)); }
		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			CollectOwn(type, list);
			return list.ToArray();
		}
		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (type == null) return null;
			if (includeInactive || activeInHierarchy)
			{
				Component c = GetComponent(type);
				if (c != null) return c;
			}
			foreach (Transform t in transformRef.children)
			{
				Component c = t.go.GetComponentInChildren(type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectChildren(type, includeInactive, list);
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return Cast<T>(GetComponentsInChildren(typeof(T), false)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

		public Component GetComponentInParent(Type type)
		{
			if (type == null) return null;
			for (Transform t = transformRef; t != null; t = t.parentRef)
			{
				if (!t.go.activeInHierarchy) continue;
				Component c = t.go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component[] GetComponentsInParent(Type type) { return GetComponentsInParent(type, false); }
		public Component[] GetComponentsInParent(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			for (Transform t = transformRef; t != null; t = t.parentRef)
				if (includeInactive || t.go.activeInHierarchy) t.go.CollectOwn(type, list);
			return list.ToArray();
		}
		public T[] GetComponentsInParent<T>() { return Cast<T>(GetComponentsInParent(typeof(T), false)); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return Cast<T>(GetComponentsInParent(typeof(T), includeInactive)); }

		internal void CollectOwn(Type type, List<Component> list)
		{
			if (type == null) return;
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
		}
		void CollectChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy) return;
			CollectOwn(type, list);
			foreach (Transform t in transformRef.children) t.go.CollectChildren(type, includeInactive, list);
		}
		internal static T[] Cast<T>(Component[] list)
		{
			T[] result = new T[list.Length];
			for (int i = 0; i < list.Length; i++) result[i] = (T)(object)list[i];
			return result;
		}

		// messages
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!EngineLoop.SendMessageTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool any = Broadcast(this, methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		static bool Broadcast(GameObject g, string methodName, object parameter)
		{
			if (!g.activeInHierarchy) return false;
			bool any = EngineLoop.SendMessageTo(g, methodName, parameter);
			foreach (Transform t in g.transformRef.children.ToArray())
				any |= Broadcast(t.go, methodName, parameter);
			return any;
		}
		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			for (Transform t = transformRef; t != null; t = t.parentRef)
				any |= EngineLoop.SendMessageTo(t.go, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}

		// find
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (name.Contains('/'))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string first = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject g in EngineLoop.objects)
				{
					if (g.transformRef.parentRef != null || g.name != first || !g.activeInHierarchy) continue;
					if (slash < 0) return g;
					Transform t = g.transformRef.Find(path.Substring(slash + 1));
					if (t != null && t.go.activeInHierarchy) return t.go;
				}
				if (name.StartsWith("/")) return null;
				// a relative path may start at any object
				foreach (GameObject g in EngineLoop.objects)
				{
					if (g.name != first || !g.activeInHierarchy) continue;
					if (slash < 0) return g;
					Transform t = g.transformRef.Find(path.Substring(slash + 1));
					if (t != null && t.go.activeInHierarchy) return t.go;
				}
				return null;
			}
			foreach (GameObject g in EngineLoop.objects)
				if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// An undefined tag here finds nothing: this method returns null and FindGameObjectsWithTag
		/// returns an empty array. Unity throws for a tag not defined in the project.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in EngineLoop.objects)
				if (g.tagName == tag && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject g in EngineLoop.objects)
				if (g.tagName == tag && g.activeInHierarchy) list.Add(g);
			return list.ToArray();
		}
	}
}
