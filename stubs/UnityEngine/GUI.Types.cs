// Stand-in for the Unity engine's IMGUI: the small value types and enums of the immediate-mode GUI.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unity's EventType has further members, such as MouseEnterWindow and MouseLeaveWindow, that
	/// this stub lacks. The values listed here match Unity's.
	/// </summary>
	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6,
		Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12,
		ValidateCommand = 13, ExecuteCommand = 14, DragExited = 15, ContextClick = 16
	}

	[Flags]
	public enum EventModifiers
	{
		None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8, Numeric = 16, CapsLock = 32, FunctionKey = 64
	}

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum TextClipping { Overflow, Clip }

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public enum ImagePosition { ImageLeft, ImageAbove, ImageOnly, TextOnly }

	public enum FocusType { Native = 0, Keyboard = 1, Passive = 2 }

	public class RectOffset
	{
		public int left, right, top, bottom;

		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left; this.right = right; this.top = top; this.bottom = bottom;
		}

		public int horizontal => left + right;
		public int vertical => top + bottom;

		public Rect Add(Rect rect) => new Rect(rect.x - left, rect.y - top, rect.width + horizontal, rect.height + vertical);
		public Rect Remove(Rect rect) => new Rect(rect.x + left, rect.y + top, rect.width - horizontal, rect.height - vertical);

		internal RectOffset Clone() => new RectOffset(left, right, top, bottom);

		public override string ToString() => $"RectOffset (l:{left} r:{right} t:{top} b:{bottom})";
	}

	public class Font : Object
	{
		public string[] fontNames = new string[0];
		public int fontSize;
		public bool dynamic = true;

		public Font() { }
		public Font(string name) { this.name = name; fontNames = new[] { name }; }
	}

	// What a control shows: text, image and tooltip.
	public class GUIContent
	{
		public static readonly GUIContent none = new GUIContent("");

		string m_Text = "";
		public string text { get => m_Text; set => m_Text = value ?? ""; }
		public Texture image;
		string m_Tooltip = "";
		public string tooltip { get => m_Tooltip; set => m_Tooltip = value ?? ""; }

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip; }
		public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
		public GUIContent(GUIContent src) { if (src != null) { text = src.text; image = src.image; tooltip = src.tooltip; } }

		internal static GUIContent Of(string text) => new GUIContent(text);
		internal static GUIContent Of(Texture image) => new GUIContent(image);
		internal static GUIContent[] Of(string[] texts)
		{
			var r = new GUIContent[texts?.Length ?? 0];
			for (int i = 0; i < r.Length; i++) r[i] = new GUIContent(texts[i]);
			return r;
		}
		internal static GUIContent[] Of(Texture[] images)
		{
			var r = new GUIContent[images?.Length ?? 0];
			for (int i = 0; i < r.Length; i++) r[i] = new GUIContent(images[i]);
			return r;
		}
	}

	// A GUILayout size or stretch hint.
	public sealed class GUILayoutOption
	{
		internal enum Type { fixedWidth, fixedHeight, minWidth, maxWidth, minHeight, maxHeight, stretchWidth, stretchHeight }
		internal readonly Type type;
		internal readonly float value;
		internal GUILayoutOption(Type type, float value) { this.type = type; this.value = value; }
	}

	[Serializable]
	public sealed class GUISettings
	{
		public bool doubleClickSelectsWord = true;
		public bool tripleClickSelectsLine = true;
		public Color cursorColor = Color.white;
		public float cursorFlashSpeed = -1f;
		public Color selectionColor = new Color(0.5f, 0.5f, 1f, 1f);
	}
}
