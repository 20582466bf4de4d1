// Stand-in for the Unity engine's IMGUI: GUIStyle, GUIStyleState and GUISkin (values kept, sizes estimated).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;

		internal GUIStyleState Clone() => new GUIStyleState { textColor = textColor, background = background };
	}

	[Serializable]
	public class GUIStyle
	{
		// Width of one character and default line height of the plain size estimate.
		const float CharWidth = 8f;
		const int DefaultFontSize = 13;

		string m_Name = "";
		public string name { get => m_Name; set => m_Name = value ?? ""; }
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState(), onFocused = new GUIStyleState();
		public RectOffset border = new RectOffset(), margin = new RectOffset(), padding = new RectOffset(), overflow = new RectOffset();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public bool richText = true;
		public TextClipping clipping;
		public ImagePosition imagePosition;
		public Vector2 contentOffset;
		public float fixedWidth, fixedHeight;
		public bool stretchWidth = true, stretchHeight;

		/// <summary>
		/// Each read builds a new style here, while Unity's GUIStyle.none hands back one shared
		/// instance.
		/// </summary>
		public static GUIStyle none => new GUIStyle();

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			name = other.name;
			normal = other.normal.Clone(); hover = other.hover.Clone(); active = other.active.Clone(); focused = other.focused.Clone();
			onNormal = other.onNormal.Clone(); onHover = other.onHover.Clone(); onActive = other.onActive.Clone(); onFocused = other.onFocused.Clone();
			border = other.border.Clone(); margin = other.margin.Clone(); padding = other.padding.Clone(); overflow = other.overflow.Clone();
			font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
			wordWrap = other.wordWrap; richText = other.richText; clipping = other.clipping; imagePosition = other.imagePosition;
			contentOffset = other.contentOffset; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
			stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
		}

		// A style name stands for that style of the current skin.
		public static implicit operator GUIStyle(string str) => GUI.skin.GetStyle(str);

		/// <summary>
		/// Unity derives lineHeight from the font's metrics. This stub takes fontSize, then the
		/// font's fontSize, then 13, so a style with fontSize 0 and no font gives 13.
		/// </summary>
		public float lineHeight => fontSize > 0 ? fontSize : font != null && font.fontSize > 0 ? font.fontSize : DefaultFontSize;

		// Plain estimate: CharWidth a character, lineHeight a line, plus the padding.
		public Vector2 CalcSize(GUIContent content)
		{
			string text = GUIRecorder.PlainText(content?.text ?? "");
			float w = 0, h = 0;
			if (text.Length > 0)
			{
				string[] lines = text.Split('\n');
				foreach (string l in lines) w = Math.Max(w, l.Length * CharWidth);
				h = lines.Length * lineHeight;
			}
			if (content?.image != null && imagePosition != ImagePosition.TextOnly)
			{
				if (imagePosition == ImagePosition.ImageAbove) { w = Math.Max(w, content.image.width); h += content.image.height; }
				else { w += content.image.width; h = Math.Max(h, content.image.height); }
			}
			if (h == 0) h = lineHeight;
			w += padding.horizontal;
			h += padding.vertical;
			return new Vector2(fixedWidth > 0 ? fixedWidth : w, fixedHeight > 0 ? fixedHeight : h);
		}

		/// <summary>
		/// Unity wraps at word breaks using real glyph widths. Here each text line counts as
		/// ceil(length * 8 / inner width) rows, so 30 characters at width 100 with no padding take
		/// ceil(240 / 100) = 3 rows.
		/// </summary>
		public float CalcHeight(GUIContent content, float width)
		{
			if (fixedHeight > 0) return fixedHeight;
			if (!wordWrap) return CalcSize(content).y;
			string text = GUIRecorder.PlainText(content?.text ?? "");
			float inner = Math.Max(CharWidth, width - padding.horizontal);
			int lines = 0;
			foreach (string l in text.Split('\n')) lines += Math.Max(1, (int)Math.Ceiling(l.Length * CharWidth / inner));
			return lines * lineHeight + padding.vertical;
		}

		public override string ToString() => $"GUIStyle '{name}'";
	}

	// The styles of the GUI; any name asked for gets a style of its own that is kept.
	[Serializable]
	public class GUISkin : ScriptableObject
	{
		public Font font;
		public GUIStyle box = Named("box"), label = Named("label"), textField = Named("textfield"), textArea = Named("textarea");
		public GUIStyle button = Named("button"), toggle = Named("toggle"), window = Named("window");
		public GUIStyle horizontalSlider = Named("horizontalslider"), horizontalSliderThumb = Named("horizontalsliderthumb");
		public GUIStyle verticalSlider = Named("verticalslider"), verticalSliderThumb = Named("verticalsliderthumb");
		public GUIStyle horizontalScrollbar = Named("horizontalscrollbar"), horizontalScrollbarThumb = Named("horizontalscrollbarthumb");
		public GUIStyle horizontalScrollbarLeftButton = Named("horizontalscrollbarleftbutton"), horizontalScrollbarRightButton = Named("horizontalscrollbarrightbutton");
		public GUIStyle verticalScrollbar = Named("verticalscrollbar"), verticalScrollbarThumb = Named("verticalscrollbarthumb");
		public GUIStyle verticalScrollbarUpButton = Named("verticalscrollbarupbutton"), verticalScrollbarDownButton = Named("verticalscrollbardownbutton");
		public GUIStyle scrollView = Named("scrollview");
		public GUIStyle[] customStyles = new GUIStyle[0];
		public GUISettings settings = new GUISettings();

		public GUISkin()
		{
			textArea.wordWrap = true;
			box.alignment = button.alignment = TextAnchor.MiddleCenter;
			foreach (GUIStyle s in new[] { box, button, textField, textArea, toggle, window })
				s.padding = new RectOffset(6, 6, 3, 3);
		}

		static GUIStyle Named(string name) => new GUIStyle { name = name };

		IEnumerable<GUIStyle> BuiltIn() => new[] { box, label, textField, textArea, button, toggle, window, horizontalSlider, horizontalSliderThumb,
			verticalSlider, verticalSliderThumb, horizontalScrollbar, horizontalScrollbarThumb, horizontalScrollbarLeftButton,
			horizontalScrollbarRightButton, verticalScrollbar, verticalScrollbarThumb, verticalScrollbarUpButton, verticalScrollbarDownButton, scrollView };

		// Both look-ups answer any name (a plain style, added to customStyles so later look-ups share it).
		public GUIStyle FindStyle(string styleName) => GetStyle(styleName);

		/// <summary>
		/// In Unity, FindStyle gives null for an unknown name and GetStyle logs an error. This stub
		/// never fails and makes a new style instead.
		/// </summary>
		public GUIStyle GetStyle(string styleName)
		{
			if (styleName == null) return new GUIStyle();
			GUIStyle s = Lookup(styleName);
			if (s != null) return s;
			s = new GUIStyle { name = styleName };
			var list = new List<GUIStyle>(customStyles ?? new GUIStyle[0]) { s };
			customStyles = list.ToArray();
			return s;
		}

		GUIStyle Lookup(string styleName)
		{
			foreach (GUIStyle s in BuiltIn())
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			foreach (GUIStyle s in customStyles ?? new GUIStyle[0])
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			return null;
		}
	}
}
