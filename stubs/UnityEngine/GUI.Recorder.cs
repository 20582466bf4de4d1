// Stand-in for the Unity engine's IMGUI: the OnGUI passes and the recorder the console host reads and drives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	// Runs each frame's OnGUI passes (Layout, key events, a mouse click, Repaint), keeps what the last
	// Repaint drew as plain lines, and answers the host's clicks and typing.
	public static class GUIRecorder
	{
		// A pressable thing on the screen: a button, toggle or grid cell, by its plain text.
		struct Clickable { public string text; public bool enabled; }

		// A click request: the occurrence-th clickable showing exactly text, or (fuzzy) the first one showing it.
		// A click found by part of its text (partial) presses the first clickable that shows that part,
		// as a row whose text changes from one frame to the next (a ping) still shows it.
		class ClickRequest { public string text; public int occurrence; public bool fuzzy; public bool partial; public bool done; }

		static readonly Regex RichTag = new Regex(@"</?(b|i|color|size|material|quad)(=[^>]*)?( [^>]*)?>", RegexOptions.IgnoreCase);

		static List<string> lastScreen = new List<string>(), lines = new List<string>();
		static List<Clickable> lastClickables = new List<Clickable>(), clickables = new List<Clickable>();
		static Dictionary<int, string> lastNames = new Dictionary<int, string>(), names = new Dictionary<int, string>();
		static readonly Dictionary<string, int> occurrences = new Dictionary<string, int>();
		static readonly List<string> clickQueue = new List<string>();
		static readonly Dictionary<int, string> typeQueue = new Dictionary<int, string>();
		static Dictionary<int, string> typing = new Dictionary<int, string>();
		static ClickRequest activeClick;
		static int controlCounter, fieldCounter, lastFieldCount, editorFocus;
		static string nextControlName, pendingFocus;
		static readonly Stack<Vector2> groups = new Stack<Vector2>();
		internal static Vector2 groupOffset;
		static KeyCode[] allKeys;

		[ModuleInitializer]
		internal static void Register() => EngineLoop.GUIPass = RunPasses;

		// ---- host API ----

		// What the last complete OnGUI frame drew, one control a line.
		public static string ScreenText() => string.Join("\n", lastScreen);

		// On the next frame, the button/toggle/grid cell showing text (exactly, else containing it) is pressed
		// ("text #N": the N-th of those showing it). Returns whether such an enabled control is on the current screen.
		public static bool Click(string text)
		{
			clickQueue.Add(text ?? "");
			return Resolve(text ?? "") is ClickRequest r && !r.fuzzy;
		}

		// On the next frame, text field n (1-based, in drawing order, as ScreenText numbers them) returns text.
		// Returns whether field n is on the current screen.
		public static bool Type(int n, string text)
		{
			typeQueue[n] = text ?? "";
			return n >= 1 && n <= lastFieldCount;
		}

		// Text without rich-text tags.
		public static string PlainText(string s) => string.IsNullOrEmpty(s) ? "" : RichTag.Replace(s, "");

		// ---- the passes ----

		static void RunPasses(Action callAll)
		{
			// keyboard keys only: mouse buttons and joysticks make no key events
			allKeys ??= Array.FindAll((KeyCode[])Enum.GetValues(typeof(KeyCode)),
				k => k != KeyCode.None && !k.ToString().StartsWith("Mouse") && !k.ToString().StartsWith("Joystick"));
			var down = new List<KeyCode>();
			var up = new List<KeyCode>();
			foreach (KeyCode k in allKeys)
			{
				if (Input.GetKeyDown(k) && !down.Contains(k)) down.Add(k);
				if (Input.GetKeyUp(k) && !up.Contains(k)) up.Add(k);
			}
			var clicks = new List<ClickRequest>();
			foreach (string c in clickQueue) clicks.Add(Resolve(c) ?? new ClickRequest { text = c, fuzzy = true });
			clickQueue.Clear();
			typing = new Dictionary<int, string>(typeQueue);
			typeQueue.Clear();
			try
			{
				RunPass(EventType.Layout, KeyCode.None, callAll);
				foreach (KeyCode k in down) RunPass(EventType.KeyDown, k, callAll);
				foreach (KeyCode k in up) RunPass(EventType.KeyUp, k, callAll);
				foreach (ClickRequest c in clicks)
				{
					RunPass(EventType.MouseDown, KeyCode.None, callAll);
					activeClick = c;
					RunPass(EventType.MouseUp, KeyCode.None, callAll);
					activeClick = null;
					if (!c.done) Console.Error.WriteLine($"click: no enabled control showing \"{c.text}\" was drawn");
				}
				RunPass(EventType.Repaint, KeyCode.None, callAll);
				lastScreen = lines; lines = new List<string>();
				lastClickables = clickables; clickables = new List<Clickable>();
				lastFieldCount = fieldCounter;
			}
			finally
			{
				activeClick = null;
				Event.current = null;
				foreach (int n in typing.Keys) Console.Error.WriteLine($"type: text field {n} was not drawn");
				typing.Clear();
			}
		}

		static void RunPass(EventType type, KeyCode key, Action callAll)
		{
			var e = new Event { type = type, rawType = type, keyCode = key };
			if (type == EventType.KeyDown) e.character = CharOf(key);
			if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) e.modifiers |= EventModifiers.Shift;
			if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) e.modifiers |= EventModifiers.Control;
			if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)) e.modifiers |= EventModifiers.Alt;
			if (e.shift && char.IsLetter(e.character)) e.character = char.ToUpperInvariant(e.character);
			Vector3 mouse = Input.mousePosition;
			e.mousePosition = new Vector2(mouse.x, Screen.height - mouse.y);
			if (type == EventType.MouseDown || type == EventType.MouseUp) e.clickCount = 1;
			Event.current = e;

			lines.Clear(); clickables.Clear(); occurrences.Clear();
			if (names.Count > 0) lastNames = names;
			names = new Dictionary<int, string>();
			controlCounter = 0; fieldCounter = 0;
			nextControlName = null;
			groups.Clear(); groupOffset = Vector2.zero;
			GUI.ResetState();
			try { callAll(); }
			finally { pendingFocus = null; }
		}

		static char CharOf(KeyCode k)
		{
			string n = k.ToString();
			if (n.Length == 1 && char.IsLetter(n[0])) return char.ToLowerInvariant(n[0]);
			if (n.Length == 6 && n.StartsWith("Alpha") && char.IsDigit(n[5])) return n[5];
			if (n.Length == 7 && n.StartsWith("Keypad") && char.IsDigit(n[6])) return n[6];
			switch (n)
			{
				case "Space": return ' ';
				case "Return": case "KeypadEnter": return '\n';
				case "Tab": return '\t';
				case "Period": case "KeypadPeriod": return '.';
				case "Comma": return ',';
				case "Minus": case "KeypadMinus": return '-';
				case "Plus": case "KeypadPlus": return '+';
				case "Slash": case "KeypadDivide": return '/';
				case "Equals": return '=';
				default: return '\0';
			}
		}

		// Finds the control the host means on the last screen: exact text first, then one containing it;
		// "TEXT #N" is the N-th control showing exactly TEXT when several show it.
		static ClickRequest Resolve(string text)
		{
			string want = PlainText(text).Trim();
			Match nth = Regex.Match(want, @"^(.+) #([1-9][0-9]*)$");
			if (nth.Success && !lastClickables.Exists(c => c.text == want))
				return lastClickables.FindAll(c => c.text == nth.Groups[1].Value).Count >= int.Parse(nth.Groups[2].Value)
					? new ClickRequest { text = nth.Groups[1].Value, occurrence = int.Parse(nth.Groups[2].Value) - 1 } : null;
			int found = -1, rule = 0;
			foreach (Func<string, bool> match in new Func<string, bool>[] {
				t => t == want,
				t => string.Equals(t, want, StringComparison.OrdinalIgnoreCase),
				t => want.Length > 0 && t.Contains(want),
				t => want.Length > 0 && t.IndexOf(want, StringComparison.OrdinalIgnoreCase) >= 0 })
			{
				for (int i = 0; i < lastClickables.Count && found < 0; i++)
					if (lastClickables[i].enabled && match(lastClickables[i].text)) found = i;
				if (found >= 0) break;
				rule++;
			}
			if (found < 0) return null;
			if (rule >= 2) return new ClickRequest { text = want, partial = true };
			int occurrence = 0;
			for (int i = 0; i < found; i++) if (lastClickables[i].text == lastClickables[found].text) occurrence++;
			return new ClickRequest { text = lastClickables[found].text, occurrence = occurrence };
		}

		// ---- what the controls call ----

		internal static int NextControlID()
		{
			int id = ++controlCounter;
			if (nextControlName != null)
			{
				names[id] = nextControlName;
				if (pendingFocus == nextControlName) { GUIUtility.keyboardControl = id; pendingFocus = null; }
				nextControlName = null;
			}
			return id;
		}

		internal static void SetNextControlName(string name) => nextControlName = name;

		internal static void FocusControl(string name)
		{
			pendingFocus = null;
			if (!string.IsNullOrEmpty(name))
			{
				foreach (var d in new[] { names, lastNames })
					foreach (var kv in d)
						if (kv.Value == name) { GUIUtility.keyboardControl = kv.Key; return; }
				pendingFocus = name;
			}
			GUIUtility.keyboardControl = 0;
		}

		internal static string NameOfFocusedControl()
		{
			int id = GUIUtility.keyboardControl;
			if (id == 0) return "";
			if (names.TryGetValue(id, out string n) || lastNames.TryGetValue(id, out n)) return n;
			return "";
		}

		internal static void PushGroup(Vector2 position)
		{
			groups.Push(groupOffset);
			groupOffset += position;
		}

		internal static void PopGroup()
		{
			if (groups.Count > 0) groupOffset = groups.Pop();
		}

		// The text a control shows, as the screen lists it and clicks match it.
		internal static string Shown(GUIContent c)
		{
			if (c == null) return "";
			string t = PlainText(c.text);
			if (t.Length > 0 || c.image == null) return t;
			return string.IsNullOrEmpty(c.image.name) ? "[image]" : "[image " + c.image.name + "]";
		}

		static void Line(string prefix, string text)
		{
			string[] parts = text.Replace("\r", "").Split('\n');
			var sb = new StringBuilder(prefix).Append(parts[0]);
			for (int i = 1; i < parts.Length; i++) sb.Append('\n').Append("  ").Append(parts[i]);
			if (!GUI.enabled) sb.Append(" (disabled)");
			lines.Add(sb.ToString());
		}

		internal static void Label(GUIContent c, string kind)
		{
			if (c == null || PlainText(c.text).Trim().Length == 0) return;
			Line(kind + ": ", Shown(c));
		}

		internal static void Window(GUIContent c) => Line("window: ", Shown(c));

		// Records a clickable and says whether the host's click presses it in this pass.
		static bool Pressable(string shown)
		{
			occurrences.TryGetValue(shown, out int occ);
			occurrences[shown] = occ + 1;
			clickables.Add(new Clickable { text = shown, enabled = GUI.enabled });
			ClickRequest r = activeClick;
			if (r == null || r.done || !GUI.enabled || Event.current == null || Event.current.type != EventType.MouseUp) return false;
			bool hit = r.fuzzy || r.partial
				? shown == r.text || (r.text.Length > 0 && shown.IndexOf(PlainText(r.text).Trim(), StringComparison.OrdinalIgnoreCase) >= 0)
				: shown == r.text && occ == r.occurrence;
			if (!hit) return false;
			r.done = true;
			GUI.changed = true;
			Event.current.Use();
			return true;
		}

		internal static bool Button(GUIContent c, bool repeat)
		{
			NextControlID();
			string shown = Shown(c);
			Line(repeat ? "[repeat] " : "[button] ", shown);
			return Pressable(shown);
		}

		internal static bool Toggle(bool value, GUIContent c)
		{
			NextControlID();
			string shown = Shown(c);
			Line(value ? "[x] " : "[ ] ", shown);
			return Pressable(shown) ? !value : value;
		}

		internal static int Grid(int selected, GUIContent[] cells)
		{
			NextControlID();
			cells ??= new GUIContent[0];
			var sb = new StringBuilder();
			int result = selected;
			for (int i = 0; i < cells.Length; i++)
			{
				string shown = Shown(cells[i]);
				sb.Append(i > 0 ? " " : "").Append(i == selected ? "[*" : "[").Append(shown).Append(']');
				if (Pressable(shown)) result = i;
			}
			Line("grid: ", sb.ToString());
			return result;
		}

		internal static string TextField(string text, int maxLength, char mask, bool multiline)
		{
			int id = NextControlID();
			int n = ++fieldCounter;
			text ??= "";
			if (typing.TryGetValue(n, out string typed) && GUI.enabled)
			{
				typing.Remove(n);
				if (!multiline) typed = typed.Replace("\n", "").Replace("\r", "");
				if (maxLength >= 0 && typed.Length > maxLength) typed = typed.Substring(0, maxLength);
				if (typed != text) GUI.changed = true;
				text = typed;
				GUIUtility.keyboardControl = id;
			}
			if (GUIUtility.keyboardControl == id)
			{
				var te = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), id);
				te.multiline = multiline;
				te.isPasswordField = mask != '\0';
				if (editorFocus != id) { te.text = text; te.SelectAll(); editorFocus = id; }
				else if (te.text != text) te.text = text;
			}
			else if (editorFocus == id) editorFocus = 0;
			string shown = mask != '\0' ? new string(mask, text.Length) : text;
			shown = shown.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n");
			Line((mask != '\0' ? "password " : multiline ? "area " : "field ") + n + ": ", "\"" + shown + "\"");
			return text;
		}

		internal static float Slider(float value, float left, float right)
		{
			NextControlID();
			Line("slider: ", value.ToString("0.###", CultureInfo.InvariantCulture) + " (" + left.ToString("0.###", CultureInfo.InvariantCulture) + ".." + right.ToString("0.###", CultureInfo.InvariantCulture) + ")");
			return value;
		}

		internal static float Scrollbar(float value)
		{
			NextControlID();
			return value;
		}
	}
}
