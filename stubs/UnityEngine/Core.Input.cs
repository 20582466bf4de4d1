// Stand-in for the Unity engine: Input (fed by the host), KeyCode, Cursor.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
		KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293, F13 = 294, F14 = 295, F15 = 296,
		Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
		AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
		JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton4 = 334,
		JoystickButton5 = 335, JoystickButton6 = 336, JoystickButton7 = 337, JoystickButton8 = 338, JoystickButton9 = 339,
	}

	public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

	public static class Cursor
	{
		/// <summary>
		/// Both Cursor properties only store a value here, while in Unity setting them shows,
		/// hides, locks or confines the system cursor.
		/// </summary>
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressOnly = new HashSet<KeyCode>();
		static float mouseX, mouseY, scroll;
		static string typed = "";

		// host API: a press is down this frame and up the next; hold/release are separate
		public static void HostKeyPress(KeyCode key)
		{
			HostKeyHold(key);
			pressOnly.Add(key);
		}
		public static void HostKeyHold(KeyCode key)
		{
			if (held.Add(key)) down.Add(key);
			char c = CharOf(key);
			// Only lowercase letters, digits, space, newline and backspace reach inputString here,
			// and shift is ignored, while Unity's inputString holds the characters actually typed.
			if (c != '\0') typed += c;
		}
		public static void HostKeyRelease(KeyCode key)
		{
			if (held.Remove(key)) up.Add(key);
			pressOnly.Remove(key);
		}
		public static void HostMouseAxes(float x, float y) { mouseX = x; mouseY = y; }
		public static void HostMousePosition(float x, float y) { mousePosition = new Vector3(x, y, 0f); }
		public static void HostScroll(float delta) { scroll = delta; }
		// KeyCode by its Unity name ("Escape") or Input's key name ("escape", "a", "[+]"); None when unknown
		public static KeyCode ParseKey(string name)
		{
			if (string.IsNullOrEmpty(name)) return KeyCode.None;
			if (Enum.TryParse(name, true, out KeyCode k) && !int.TryParse(name, out _)) return k;
			return KeyNames.TryGetValue(name.ToLowerInvariant(), out k) ? k : KeyCode.None;
		}

		// called by EngineLoop at the end of each frame
		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			foreach (KeyCode k in pressOnly) if (held.Remove(k)) up.Add(k);
			pressOnly.Clear();
			mouseX = mouseY = scroll = 0f;
			typed = "";
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKey(string name) { return held.Contains(KeyOf(name)); }
		public static bool GetKeyDown(string name) { return down.Contains(KeyOf(name)); }
		public static bool GetKeyUp(string name) { return up.Contains(KeyOf(name)); }
		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
		public static bool anyKey => held.Count > 0;
		public static bool anyKeyDown => down.Count > 0;
		public static string inputString => typed;
		public static Vector3 mousePosition { get; private set; } = new Vector3(640f, 360f, 0f);
		public static void ResetInputAxes() { held.Clear(); down.Clear(); up.Clear(); pressOnly.Clear(); typed = ""; mouseX = mouseY = scroll = 0f; }

		/// <summary>
		/// This returns the same value as GetAxisRaw, while Unity smooths keyboard axes with the
		/// input manager's sensitivity and gravity.
		/// </summary>
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
		public static float GetAxisRaw(string axisName)
		{
			switch (axisName)
			{
				case "Mouse X": return mouseX;
				case "Mouse Y": return mouseY;
				case "Mouse ScrollWheel": return scroll;
				case "Horizontal": return Axis(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A);
				case "Vertical": return Axis(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S);
				// Only these five axis names are known here and any other name gives 0, while
				// Unity throws an ArgumentException for an axis that is not set up.
				default: return 0f;
			}
		}
		static float Axis(KeyCode plus, KeyCode plus2, KeyCode minus, KeyCode minus2)
		{
			float v = 0f;
			if (held.Contains(plus) || held.Contains(plus2)) v += 1f;
			if (held.Contains(minus) || held.Contains(minus2)) v -= 1f;
			return v;
		}
		static KeyCode KeyOf(string name)
		{
			KeyCode k = KeyNames.TryGetValue(name ?? "", out KeyCode found) ? found : KeyCode.None;
			if (k == KeyCode.None) throw new ArgumentException("Input Key named: " + name + " is unknown");
			return k;
		}
		static char CharOf(KeyCode k)
		{
			if (k >= KeyCode.A && k <= KeyCode.Z) return (char)('a' + (k - KeyCode.A));
			if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return (char)('0' + (k - KeyCode.Alpha0));
			if (k >= KeyCode.Keypad0 && k <= KeyCode.Keypad9) return (char)('0' + (k - KeyCode.Keypad0));
			if (k == KeyCode.Space) return ' ';
			if (k == KeyCode.Return || k == KeyCode.KeypadEnter) return '\n';
			if (k == KeyCode.Backspace) return '\b';
			return '\0';
		}

		// Input's own key names
		static readonly Dictionary<string, KeyCode> KeyNames = BuildNames();
		static Dictionary<string, KeyCode> BuildNames()
		{
			var d = new Dictionary<string, KeyCode>();
			for (KeyCode k = KeyCode.A; k <= KeyCode.Z; k++) d[((char)('a' + (k - KeyCode.A))).ToString()] = k;
			for (int i = 0; i <= 9; i++) { d[i.ToString()] = KeyCode.Alpha0 + i; d["[" + i + "]"] = KeyCode.Keypad0 + i; }
			for (int i = 1; i <= 15; i++) d["f" + i] = KeyCode.F1 + (i - 1);
			for (int i = 0; i <= 6; i++) d["mouse " + i] = KeyCode.Mouse0 + i;
			d["up"] = KeyCode.UpArrow; d["down"] = KeyCode.DownArrow; d["left"] = KeyCode.LeftArrow; d["right"] = KeyCode.RightArrow;
			d["space"] = KeyCode.Space; d["return"] = KeyCode.Return; d["enter"] = KeyCode.KeypadEnter; d["escape"] = KeyCode.Escape;
			d["backspace"] = KeyCode.Backspace; d["tab"] = KeyCode.Tab; d["delete"] = KeyCode.Delete; d["insert"] = KeyCode.Insert;
			d["home"] = KeyCode.Home; d["end"] = KeyCode.End; d["page up"] = KeyCode.PageUp; d["page down"] = KeyCode.PageDown;
			d["left shift"] = KeyCode.LeftShift; d["right shift"] = KeyCode.RightShift; d["left ctrl"] = KeyCode.LeftControl; d["right ctrl"] = KeyCode.RightControl;
			d["left alt"] = KeyCode.LeftAlt; d["right alt"] = KeyCode.RightAlt; d["[+]"] = KeyCode.KeypadPlus; d["[-]"] = KeyCode.KeypadMinus;
			d["[*]"] = KeyCode.KeypadMultiply; d["[/]"] = KeyCode.KeypadDivide; d["[.]"] = KeyCode.KeypadPeriod; d["equals"] = KeyCode.KeypadEquals;
			d["-"] = KeyCode.Minus; d["="] = KeyCode.Equals; d["."] = KeyCode.Period; d[","] = KeyCode.Comma; d["/"] = KeyCode.Slash;
			return d;
		}
	}
}
