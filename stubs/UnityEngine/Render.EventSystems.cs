// Stand-in for the Unity engine: the UI event system (input modules, move and submit events sent to the selected object).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }

	public interface IMoveHandler : IEventSystemHandler
	{
		void OnMove(AxisEventData eventData);
	}

	public interface ISubmitHandler : IEventSystemHandler
	{
		void OnSubmit(BaseEventData eventData);
	}

	public abstract class AbstractEventData
	{
		protected bool m_Used;
		public virtual bool used => m_Used;
		public virtual void Use() { m_Used = true; }
		public virtual void Reset() { m_Used = false; }
	}

	public class BaseEventData : AbstractEventData
	{
		readonly EventSystem system;

		public BaseEventData(EventSystem eventSystem) { system = eventSystem; }

		public GameObject selectedObject
		{
			get => system != null ? system.currentSelectedGameObject : null;
			set { if (system != null) system.SetSelectedGameObject(value); }
		}
	}

	public class AxisEventData : BaseEventData
	{
		public Vector2 moveVector;

		public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IMoveHandler> moveHandler { get; } = (h, d) => h.OnMove((AxisEventData)d);
		public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);

		// Calls the function on every enabled component of the target that handles T; true when one did.
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null || !target.activeInHierarchy)
				return false;
			var handlers = new List<T>();
			foreach (var c in target.GetComponents(typeof(Component)))
				if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled))
					handlers.Add(h);
			foreach (var h in handlers)
				functor(h, eventData);
			return handlers.Count > 0;
		}
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	// Each frame runs the Process of the enabled input module on its object.
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		GameObject selected;

		public GameObject currentSelectedGameObject => selected;

		public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }

		protected virtual void OnEnable()
		{
			if (current == null)
				current = this;
		}

		protected virtual void OnDisable()
		{
			if (current == this)
				current = null;
		}

		protected virtual void Update()
		{
			if (current != this)
				return;
			foreach (var c in GetComponents(typeof(BaseInputModule)))
			{
				var m = (BaseInputModule)c;
				if (m.isActiveAndEnabled)
				{
					m.Process();
					break;
				}
			}
		}
	}

	public abstract class BaseInputModule : UIBehaviour
	{
		protected EventSystem eventSystem => GetComponent<EventSystem>();

		public abstract void Process();
	}

	// Arrow keys and axes move the selection; Return submits it.
	public class StandaloneInputModule : BaseInputModule
	{
		/// <summary>
		/// Unlike Unity's module, this sends no update, cancel or pointer events and has no
		/// navigation switch; it only tries a move and then a submit.
		/// </summary>
		public override void Process()
		{
			if (!SendMoveEventToSelectedObject())
				SendSubmitEventToSelectedObject();
		}

		protected bool SendMoveEventToSelectedObject()
		{
			var es = eventSystem;
			if (es == null || es.currentSelectedGameObject == null)
				return false;
			// Unity limits moves with a repeat delay, but this stub has none, so a held axis sends
			// a move every frame.
			var move = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
			if (move.x == 0f && move.y == 0f)
				return false;
			var data = new AxisEventData(es) { moveVector = move };
			ExecuteEvents.Execute(es.currentSelectedGameObject, data, ExecuteEvents.moveHandler);
			return data.used;
		}

		protected bool SendSubmitEventToSelectedObject()
		{
			var es = eventSystem;
			if (es == null || es.currentSelectedGameObject == null)
				return false;
			var data = new BaseEventData(es);
			// Unity reads its configurable Submit button; this stub submits only on the Return
			// key.
			if (Input.GetKeyDown(KeyCode.Return))
				ExecuteEvents.Execute(es.currentSelectedGameObject, data, ExecuteEvents.submitHandler);
			return data.used;
		}
	}
}
