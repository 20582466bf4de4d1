// Stand-in for the Unity engine: the frame loop the host drives, and the object lifecycle behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		// settings and hooks
		public static float frameDelta = 1f / 60f;
		public static event Action FixedStepHook, FrameStartHook, FrameEndHook;
		public static Action<Action> GUIPass;
		public static Func<string, bool> SceneLoader;
		public static Func<string, bool> SceneExists;
		public static Action OnQuit;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
		static float fixedAccumulator;
		static int loadDepth;
		internal static bool inFrame, loadingScene;
		internal static string pendingScene;
		internal static AsyncOperation pendingSceneOp;

		internal static void RegisterObject(GameObject g) { objects.Add(g); }

		// one frame
		public static void RunFrame()
		{
			inFrame = true;
			// Frame length comes from the settable frameDelta, not from measured wall-clock time
			// as in Unity.
			Time.BeginFrame(frameDelta);
			SceneLoading.Advance();
			RunStarts();
			fixedAccumulator = Math.Min(fixedAccumulator, Time.fixedDeltaTime) + Time.deltaTime;
			int guard = 0;
			while (fixedAccumulator >= Time.fixedDeltaTime && guard++ < 100000)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.BeginFixedStep();
				ForEachRunning(b => b.started, m => m.FixedUpdate);
				try { FixedStepHook?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
				Coroutines.RunPhase(Coroutine.Wait.Fixed);
				Time.EndFixedStep();
			}
			try { FrameStartHook?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
			RunStarts();
			ForEachRunning(b => b.started, m => m.Update);
			RunInvokes();
			Coroutines.RunUpdatePhase();
			ForEachRunning(b => b.started, m => m.LateUpdate);
			if (GUIPass != null)
			{
				try { GUIPass(CallAllOnGUI); } catch (Exception e) { Debug.LogException(e); }
			}
			Coroutines.RunEndOfFramePhase();
			Input.EndFrame();
			try { FrameEndHook?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
			ProcessDestroys();
			inFrame = false;
			if (pendingScene != null)
			{
				string s = pendingScene;
				AsyncOperation op = pendingSceneOp;
				pendingScene = null;
				pendingSceneOp = null;
				LoadScene(s);
				op?.Complete();
			}
		}

		// calls OnGUI on every active enabled MonoBehaviour that has one
		public static void CallAllOnGUI()
		{
			ForEachRunning(b => true, m => m.OnGUI);
		}

		static void ForEachRunning(Func<MonoBehaviour, bool> filter, Func<Methods, MethodInfo> pick)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.isOn || b.destroyed || !filter(b)) continue;
				MethodInfo m = pick(MethodsOf(b.GetType()));
				if (m != null && b.isOn && !b.destroyed) Call(b, m);
			}
		}

		static void RunStarts()
		{
			while (startQueue.Count > 0)
			{
				MonoBehaviour[] batch = startQueue.ToArray();
				startQueue.Clear();
				foreach (MonoBehaviour b in batch)
				{
					b.startQueued = false;
					if (b.started || b.destroyed) continue;
					if (!b.isOn) continue;
					b.started = true;
					Call(b, MethodsOf(b.GetType()).Start);
				}
			}
		}

		// the lifecycle calls
		internal sealed class Methods
		{
			public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationQuit;
		}
		static readonly Dictionary<Type, Methods> methodCache = new Dictionary<Type, Methods>();
		internal static Methods MethodsOf(Type t)
		{
			if (methodCache.TryGetValue(t, out Methods m)) return m;
			m = new Methods
			{
				Awake = FindMethod(t, "Awake"), OnEnable = FindMethod(t, "OnEnable"), Start = FindMethod(t, "Start"),
				Update = FindMethod(t, "Update"), FixedUpdate = FindMethod(t, "FixedUpdate"), LateUpdate = FindMethod(t, "LateUpdate"),
				OnGUI = FindMethod(t, "OnGUI"), OnDisable = FindMethod(t, "OnDisable"), OnDestroy = FindMethod(t, "OnDestroy"),
				OnApplicationQuit = FindMethod(t, "OnApplicationQuit"),
			};
			methodCache[t] = m;
			return m;
		}
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static MethodInfo FindMethod(Type t, string name)
		{
			for (Type k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(Object); k = k.BaseType)
			{
				MethodInfo m = k.GetMethod(name, AnyInstance, null, Type.EmptyTypes, null);
				if (m != null) return m;
			}
			return null;
		}

		internal static void Call(MonoBehaviour b, MethodInfo m)
		{
			if (m == null) return;
			try
			{
				object r = m.Invoke(b, null);
				if (r is IEnumerator e) Coroutines.Start(b, e, m.Name);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// Awake once, then OnEnable when enabled; Start queued
		internal static void TurnOn(MonoBehaviour b)
		{
			if (loadDepth > 0 || b.destroyed) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, MethodsOf(b.GetType()).Awake);
			}
			if (b.destroyed || !b.enabledFlag || b.isOn || b.go == null || !b.go.activeInHierarchy) return;
			b.isOn = true;
			Call(b, MethodsOf(b.GetType()).OnEnable);
			if (!b.started && !b.startQueued)
			{
				b.startQueued = true;
				startQueue.Add(b);
			}
		}
		internal static void TurnOff(MonoBehaviour b, bool deactivating)
		{
			if (deactivating) Coroutines.Stop(b, null);
			if (!b.isOn) return;
			b.isOn = false;
			Call(b, MethodsOf(b.GetType()).OnDisable);
		}

		internal static void Activate(GameObject g)
		{
			if (loadDepth > 0) return;
			foreach (Component c in g.components.ToArray())
			{
				if (c is MonoBehaviour b && !b.destroyed && g.activeInHierarchy) TurnOn(b);
			}
			foreach (Transform t in g.transformRef.children.ToArray())
				if (t.go.activeFlag && t.go.activeInHierarchy) Activate(t.go);
		}
		internal static void Deactivate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed) TurnOff(b, true);
			foreach (Transform t in g.transformRef.children.ToArray()) Deactivate(t.go);
		}

		// components
		internal static Component AddComponent(GameObject g, Type type)
		{
			if (Object.IsNull(g) || type == null) return null;
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: '" + type.Name + "' is not a component type");
				return null;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && !req.IsAbstract && g.GetComponent(req) == null) AddComponent(g, req);
			if (type == typeof(Transform)) return g.transformRef;
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
			g.AttachInternal(c);
			Attach(c);
			if (c is MonoBehaviour b && g.activeInHierarchy) TurnOn(b);
			return c;
		}
		internal static void Attach(Component c)
		{
			if (c is MonoBehaviour b) behaviours.Add(b);
			try { c.EngineAttached(); } catch (Exception e) { Debug.LogException(e); }
		}

		// destruction
		internal static void QueueDestroy(Object obj, float t)
		{
			destroyQueue.Add((obj, Time.time + Math.Max(0f, t)));
		}
		static void ProcessDestroys()
		{
			if (destroyQueue.Count == 0) return;
			float now = Time.time;
			var due = destroyQueue.FindAll(d => d.due <= now);
			destroyQueue.RemoveAll(d => d.due <= now);
			foreach (var d in due) DestroyNow(d.obj);
		}
		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			switch (obj)
			{
				case GameObject g: DestroyGameObject(g, true); break;
				case Transform t: Debug.LogError("Destroying the transform component is not allowed"); break;
				case Component c:
					DestroyComponent(c, c.go != null && c.go.activeInHierarchy);
					c.go?.components.Remove(c);
					break;
				default: obj.destroyed = true; break;
			}
		}
		static void DestroyGameObject(GameObject g, bool detach)
		{
			if (g.destroyed) return;
			bool active = g.activeInHierarchy;
			foreach (Transform t in g.transformRef.children.ToArray()) DestroyGameObject(t.go, false);
			foreach (Component c in g.components.ToArray()) DestroyComponent(c, active);
			if (detach && g.transformRef.parentRef != null) g.transformRef.parentRef.children.Remove(g.transformRef);
			g.transformRef.destroyed = true;
			g.destroyed = true;
			objects.Remove(g);
		}
		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour b)
			{
				if (active) TurnOff(b, true);
				if (b.awoken) Call(b, MethodsOf(b.GetType()).OnDestroy);
				Coroutines.Stop(b, null);
				CancelInvoke(b, null);
				behaviours.Remove(b);
			}
			c.destroyed = true;
			try { c.EngineDetached(); } catch (Exception e) { Debug.LogException(e); }
		}

		// back to a fresh engine: every object destroyed, queues emptied, time and input reset (tests run several games in one process)
		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.transformRef.parentRef == null) DestroyGameObject(g, true);
			objects.Clear();
			behaviours.Clear();
			startQueue.Clear();
			destroyQueue.Clear();
			invokes.Clear();
			Coroutines.running.Clear();
			pendingScene = null;
			pendingSceneOp = null;
			SceneLoading.current = null;
			fixedAccumulator = 0f;
			Input.ResetInputAxes();
			Time.Reset();
		}

		// marks a (preferably inactive-built) GameObject as a prefab asset: outside the scene, kept across
		// scene loads, never updated; Instantiate makes active scene copies of it
		public static GameObject MakePrefab(GameObject g)
		{
			if (g.activeInHierarchy) Deactivate(g);
			g.isPrefab = true;
			g.dontDestroy = true;
			g.activeFlag = true;
			return g;
		}

		// scenes: destroys all but DontDestroyOnLoad objects and prefabs, then asks the host to build the scene
		public static void LoadScene(string name)
		{
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.transformRef.parentRef == null && !g.dontDestroy && !g.isPrefab) DestroyGameObject(g, true);
			destroyQueue.RemoveAll(d => Object.IsNull(d.obj));
			Application.loadedLevelName = name;
			Application.loadedLevel = SceneLoading.IndexOf(name);
			Time.LevelLoaded();
			bool ok;
			loadDepth++;
			loadingScene = true;
			try { ok = SceneLoader != null && SceneLoader(name); }
			catch (Exception e) { Debug.LogException(e); ok = true; }
			finally { loadDepth--; }
			// A scene the host does not build only logs here, after the old scene was already torn
			// down; Unity reports an error and leaves the current scene loaded.
			if (!ok) Console.Error.WriteLine("scene " + name + " is not in the host's table");
			// Awake and OnEnable of the new scene's objects once they all exist
			try
			{
				ActivateAllLoaded();
				Broadcast("OnLevelWasLoaded", Application.loadedLevel);
			}
			finally { loadingScene = false; }
		}

		// runs build with Awake/OnEnable deferred until it returns, as a scene load does
		public static void Build(Action build)
		{
			loadDepth++;
			try { build(); }
			finally { loadDepth--; }
			ActivateAllLoaded();
		}
		static void ActivateAllLoaded()
		{
			if (loadDepth > 0) return;
			foreach (GameObject g in objects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour b && !b.destroyed && g.activeInHierarchy) TurnOn(b);
			}
		}

		// messages
		public static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.destroyed || b.go == null || !b.go.activeInHierarchy) continue;
				TryCall(b, message, args ?? Array.Empty<object>(), true, out _);
			}
		}

		public static bool InvokeMessage(Component target, string method, object[] args)
		{
			if (Object.IsNull(target)) return false;
			return TryCall(target, method, args ?? Array.Empty<object>(), false, out _);
		}

		internal static bool SendMessageTo(GameObject g, string method, object value)
		{
			bool any = false;
			if (!g.activeInHierarchy) return false;
			object[] args = value == null ? Array.Empty<object>() : new object[] { value };
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed)
					any |= TryCall(b, method, args, true, out _);
			return any;
		}

		// calls a method by name; lenient: a method with fewer parameters gets the leading arguments, a missing
		// argument gets its default; a method returning IEnumerator is started as a coroutine
		internal static bool TryCall(Component target, string name, object[] args, bool lenient, out object result)
		{
			return TryCall(target, name, args, lenient, true, out result);
		}
		internal static bool TryCall(Component target, string name, object[] args, bool lenient, bool startCoroutine, out object result)
		{
			result = null;
			MethodInfo m = FindByName(target.GetType(), name, args, lenient);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] callArgs = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				object a = i < args.Length ? args[i] : (ps[i].HasDefaultValue ? ps[i].DefaultValue : null);
				callArgs[i] = Coerce(a, ps[i].ParameterType);
			}
			try
			{
				result = m.Invoke(target, callArgs);
				if (startCoroutine && result is IEnumerator e && target is MonoBehaviour mb) Coroutines.Start(mb, e, name);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return true;
		}
		static object Coerce(object a, Type t)
		{
			if (a == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t.IsInstanceOfType(a)) return a;
			if (t.IsByRef) return Coerce(a, t.GetElementType());
			try { if (a is IConvertible && (t.IsPrimitive || t.IsEnum)) return t.IsEnum ? Enum.ToObject(t, a) : Convert.ChangeType(a, t); }
			catch { }
			return a;
		}
		static MethodInfo FindByName(Type t, string name, object[] args, bool lenient)
		{
			MethodInfo best = null;
			int bestScore = -1;
			for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
			{
				foreach (MethodInfo m in k.GetMethods(AnyInstance))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					int score;
					if (ps.Length == args.Length && ArgsFit(ps, args)) score = 3;
					else if (ps.Length > args.Length && ArgsFit(ps, args) && ps[args.Length].HasDefaultValue) score = 2;
					else if (lenient && ps.Length <= args.Length) score = 1;
					else if (lenient && ps.Length > args.Length) score = 0;
					else continue;
					if (score > bestScore) { best = m; bestScore = score; }
				}
				if (best != null) return best;
			}
			return best;
		}
		static bool ArgsFit(ParameterInfo[] ps, object[] args)
		{
			for (int i = 0; i < args.Length && i < ps.Length; i++)
			{
				Type pt = ps[i].ParameterType;
				if (pt.IsByRef) pt = pt.GetElementType();
				if (args[i] == null) { if (pt.IsValueType) return false; continue; }
				if (pt.IsInstanceOfType(args[i])) continue;
				if (args[i] is IConvertible && (pt.IsPrimitive || pt.IsEnum)) continue;
				return false;
			}
			return true;
		}

		// Invoke / InvokeRepeating (scaled game time)
		sealed class Invocation { public MonoBehaviour owner; public string method; public float due, rate; public bool cancelled; }
		static readonly List<Invocation> invokes = new List<Invocation>();
		internal static void AddInvoke(MonoBehaviour b, string method, float time, float rate)
		{
			invokes.Add(new Invocation { owner = b, method = method, due = Time.time + Math.Max(0f, time), rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour b, string method)
		{
			foreach (Invocation i in invokes)
				if ((object)i.owner == (object)b && (method == null || i.method == method)) i.cancelled = true;
			invokes.RemoveAll(i => i.cancelled);
		}
		internal static bool IsInvoking(MonoBehaviour b, string method)
		{
			foreach (Invocation i in invokes)
				if (!i.cancelled && (object)i.owner == (object)b && (method == null || i.method == method)) return true;
			return false;
		}
		static void RunInvokes()
		{
			float now = Time.time;
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.cancelled || i.due > now) continue;
				if (Object.IsNull(i.owner)) { i.cancelled = true; continue; }
				// A zero rate is raised to 0.0001 seconds and a negative one runs only once; Unity
				// instead throws when InvokeRepeating gets a rate of 0.00001 or less.
				if (i.rate >= 0f) i.due += Math.Max(i.rate, 0.0001f);
				else i.cancelled = true;
				if (i.owner.go != null && i.owner.go.activeInHierarchy && !TryCall(i.owner, i.method, Array.Empty<object>(), true, out _))
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
			invokes.RemoveAll(i => i.cancelled);
		}

		// find
		internal static List<Object> FindAll(Type type, bool firstOnly)
		{
			List<Object> list = new List<Object>();
			if (type == null) return list;
			bool wantGo = type.IsAssignableFrom(typeof(GameObject));
			foreach (GameObject g in objects)
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (wantGo) { list.Add(g); if (firstOnly) return list; }
				foreach (Component c in g.components)
				{
					if (c.destroyed || !type.IsInstanceOfType(c)) continue;
					list.Add(c);
					if (firstOnly) return list;
				}
			}
			return list;
		}

		// type lookup by name: the game assembly (Assembly-CSharp) first, then the others
		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		public static Type FindType(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (typeCache.TryGetValue(name, out Type found)) return found;
			Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
			foreach (Assembly a in all)
				if (a.GetName().Name == "Assembly-CSharp") found = a.GetType(name);
			if (found == null) found = typeof(Object).Assembly.GetType("UnityEngine." + name) ?? typeof(Object).Assembly.GetType(name);
			if (found == null)
				foreach (Assembly a in all)
				{
					try { found = a.GetType(name); } catch { }
					if (found != null) break;
				}
			if (found != null) typeCache[name] = found;
			return found;
		}

		// quitting: OnApplicationQuit on every behaviour, then the host's handler
		internal static void Quit()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.awoken) Call(b, MethodsOf(b.GetType()).OnApplicationQuit);
			OnQuit?.Invoke();
		}
	}
}
