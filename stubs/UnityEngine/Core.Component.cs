// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (messages, Invoke, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go?.transformRef;
		public string tag
		{
			get { return go?.tag; }
			set { if (go != null) go.tag = value; }
		}
		public bool CompareTag(string tag) { return go != null && go.CompareTag(tag); }

		// called when added to a GameObject (AddComponent, Instantiate) and when destroyed
		protected internal virtual void EngineAttached() { }
		protected internal virtual void EngineDetached() { }

		public Component GetComponent(Type type) { return go?.GetComponent(type); }
		public T GetComponent<T>() { return go == null ? default : go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go?.GetComponent(type); }
		public Component[] GetComponents(Type type) { return go?.GetComponents(type); }
		public T[] GetComponents<T>() { return go?.GetComponents<T>(); }
		public void GetComponents<T>(List<T> results) { go?.GetComponents(results); }
		public Component GetComponentInChildren(Type t) { return go?.GetComponentInChildren(t); }
		public Component GetComponentInChildren(Type t, bool includeInactive) { return go?.GetComponentInChildren(t, includeInactive); }
		public T GetComponentInChildren<T>() { return go == null ? default : go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go == null ? default : go.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type t) { return go?.GetComponentsInChildren(t); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return go?.GetComponentsInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go?.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go?.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { go?.GetComponentsInChildren(includeInactive, result); }
		public void GetComponentsInChildren<T>(List<T> results) { go?.GetComponentsInChildren(false, results); }
		public Component GetComponentInParent(Type t) { return go?.GetComponentInParent(t); }
		public T GetComponentInParent<T>() { return go == null ? default : go.GetComponentInParent<T>(); }
		public Component[] GetComponentsInParent(Type t) { return go?.GetComponentsInParent(t); }
		public Component[] GetComponentsInParent(Type t, bool includeInactive) { return go?.GetComponentsInParent(t, includeInactive); }
		public T[] GetComponentsInParent<T>() { return go?.GetComponentsInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return go?.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { go?.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go?.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { go?.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go?.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { go?.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { go?.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { go?.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { go?.BroadcastMessage(methodName, parameter, options); }
		public void SendMessageUpwards(string methodName) { go?.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { go?.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { go?.SendMessageUpwards(methodName, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { go?.SendMessageUpwards(methodName, value, options); }
	}

	public partial class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (this is MonoBehaviour mb && go != null && !destroyed && go.activeInHierarchy)
				{
					if (value) EngineLoop.TurnOn(mb);
					else EngineLoop.TurnOff(mb, false);
				}
			}
		}
		public bool isActiveAndEnabled => enabledFlag && go != null && !destroyed && go.activeInHierarchy;
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal bool awoken, isOn, started, startQueued;

		public static void print(object message) { Debug.Log(message); }

		// Invoke
		public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return EngineLoop.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }

		// coroutines
		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result;
			if (!EngineLoop.TryCall(this, methodName, value == null ? Array.Empty<object>() : new object[] { value }, true, false, out result))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (result is IEnumerator e) return Coroutines.Start(this, e, methodName);
			return null;
		}
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, c => c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) Coroutines.Stop(this, c => c == routine); }
		public void StopAllCoroutines() { Coroutines.Stop(this, null); }
	}
}
