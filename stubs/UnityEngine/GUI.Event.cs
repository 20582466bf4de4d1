// Stand-in for the Unity engine's IMGUI: Event, GUIUtility and TextEditor.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// The event an OnGUI pass handles; null outside the passes.
	public class Event
	{
		public static Event current { get; set; }

		public EventType type;
		public EventType rawType;
		public KeyCode keyCode;
		public char character;
		public Vector2 mousePosition;
		public Vector2 delta;
		public int button;
		public int clickCount;
		public EventModifiers modifiers;

		public Event() { }
		public Event(Event other)
		{
			if (other == null) return;
			type = other.type; rawType = other.rawType; keyCode = other.keyCode; character = other.character;
			mousePosition = other.mousePosition; delta = other.delta; button = other.button; clickCount = other.clickCount;
			modifiers = other.modifiers;
		}

		public bool shift { get => Has(EventModifiers.Shift); set => Set(EventModifiers.Shift, value); }
		public bool control { get => Has(EventModifiers.Control); set => Set(EventModifiers.Control, value); }
		public bool alt { get => Has(EventModifiers.Alt); set => Set(EventModifiers.Alt, value); }
		public bool command { get => Has(EventModifiers.Command); set => Set(EventModifiers.Command, value); }
		public bool capsLock { get => Has(EventModifiers.CapsLock); set => Set(EventModifiers.CapsLock, value); }
		public bool numeric { get => Has(EventModifiers.Numeric); set => Set(EventModifiers.Numeric, value); }
		public bool functionKey => Has(EventModifiers.FunctionKey);

		bool Has(EventModifiers m) => (modifiers & m) != 0;
		void Set(EventModifiers m, bool on) { if (on) modifiers |= m; else modifiers &= ~m; }

		public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
		public bool isMouse => type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag || type == EventType.ContextClick;
		public bool isScrollWheel => type == EventType.ScrollWheel;

		public void Use() { type = EventType.Used; }

		/// <summary>
		/// This returns the event's own type for any id; Unity narrows it by control, for example
		/// turning mouse events owned by another hot control into Ignore.
		/// </summary>
		public EventType GetTypeForControl(int controlID) => type;

		public override string ToString() => isKey ? $"Event:{type}   Character:{(int)character}   Modifiers:{modifiers}   KeyCode:{keyCode}" : $"Event:{type}";
	}

	public static class GUIUtility
	{
		public static int keyboardControl;
		public static int hotControl;
		/// <summary>
		/// This is always false here, since windows are never modal in this stub.
		/// </summary>
		public static bool hasModalWindow => false;
		/// <summary>
		/// This is an in-memory string starting empty, not the operating system clipboard that
		/// Unity reads and writes.
		/// </summary>
		public static string systemCopyBuffer { get; set; } = "";

		static readonly Dictionary<(Type, int), object> states = new Dictionary<(Type, int), object>();

		// The per-control state object (e.g. a TextEditor) of this id, made on first use.
		public static object GetStateObject(Type t, int controlID)
		{
			if (!states.TryGetValue((t, controlID), out object o) || o == null || o.GetType() != t)
			{
				o = Activator.CreateInstance(t);
				if (o is TextEditor te) te.controlID = controlID;
				states[(t, controlID)] = o;
			}
			return o;
		}

		/// <summary>
		/// Every overload ignores its hint, focus type and rect and just takes the next id from
		/// GUIRecorder. In Unity, the hint keeps ids matched across passes and the focus type
		/// decides keyboard focus.
		/// </summary>
		public static int GetControlID(FocusType focus) => GUIRecorder.NextControlID();
		public static int GetControlID(int hint, FocusType focus) => GUIRecorder.NextControlID();
		public static int GetControlID(GUIContent contents, FocusType focus) => GUIRecorder.NextControlID();
		public static int GetControlID(FocusType focus, Rect position) => GUIRecorder.NextControlID();
		public static int GetControlID(int hint, FocusType focus, Rect position) => GUIRecorder.NextControlID();
		public static int GetControlID(GUIContent contents, FocusType focus, Rect position) => GUIRecorder.NextControlID();

		/// <summary>
		/// Only the group offset is added; GUI.matrix is not applied, unlike in Unity.
		/// </summary>
		public static Vector2 GUIToScreenPoint(Vector2 guiPoint) => guiPoint + GUIRecorder.groupOffset;
		public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) => screenPoint - GUIRecorder.groupOffset;

		// The GUI is not drawn, so the matrix only accumulates what the caller asks for.
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector3 p = GUIToScreenPoint(pivotPoint);
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0, 0, angle), Vector3.one) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}

		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			Vector3 p = GUIToScreenPoint(pivotPoint);
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.identity, new Vector3(scale.x, scale.y, 1)) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}

	}

	// The editing state of a text field: its text, caret and selection.
	public class TextEditor
	{
		public GUIContent content = new GUIContent();
		public string text { get => content.text; set { content.text = value; ClampIndices(); } }
		public int controlID;
		public Rect position;
		public bool multiline;
		public bool isPasswordField;
		public Vector2 scrollOffset;
		public GUIStyle style = GUIStyle.none;

		int m_Cursor, m_Select;
		public int cursorIndex { get => m_Cursor; set => m_Cursor = Math.Clamp(value, 0, content.text.Length); }
		public int selectIndex { get => m_Select; set => m_Select = Math.Clamp(value, 0, content.text.Length); }

		void ClampIndices() { cursorIndex = m_Cursor; selectIndex = m_Select; }

		public bool hasSelection => m_Cursor != m_Select;
		public string SelectedText
		{
			get
			{
				ClampIndices();
				int a = Math.Min(m_Cursor, m_Select), b = Math.Max(m_Cursor, m_Select);
				return content.text.Substring(a, b - a);
			}
		}

		public void SelectAll() { m_Select = 0; m_Cursor = content.text.Length; }
		public void SelectNone() { m_Select = m_Cursor; }
		public void SelectTextEnd() { m_Cursor = content.text.Length; }
		public void SelectTextStart() { m_Cursor = 0; }
		public void MoveTextEnd() { m_Cursor = m_Select = content.text.Length; }
		public void MoveTextStart() { m_Cursor = m_Select = 0; }

		public void Copy()
		{
			if (hasSelection && !isPasswordField) GUIUtility.systemCopyBuffer = SelectedText;
		}
	}
}
