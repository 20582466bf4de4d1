// Stand-in for the Unity engine's IMGUI: GUILayout and GUILayoutUtility (controls recorded in order; sizes estimated, not laid out).
namespace UnityEngine
{
	/// <summary>
	/// Each layout control first has GUILayoutUtility.Place estimate its size from the style and
	/// options and keep it as the last rect, then passes its content to GUIRecorder and returns
	/// what that gives back (a press, a flipped toggle, typed text, a chosen cell). Layout groups
	/// and spaces arrange nothing, so no control is ever given a position.
	/// </summary>
	public class GUILayout
	{
		public static void Label(Texture image, params GUILayoutOption[] options) => DoLabel(new GUIContent(image), GUI.skin.label, options, "label");
		public static void Label(string text, params GUILayoutOption[] options) => DoLabel(new GUIContent(text), GUI.skin.label, options, "label");
		public static void Label(GUIContent content, params GUILayoutOption[] options) => DoLabel(content, GUI.skin.label, options, "label");
		public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options) => DoLabel(new GUIContent(image), style, options, "label");
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => DoLabel(new GUIContent(text), style, options, "label");
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => DoLabel(content, style, options, "label");

		public static void Box(Texture image, params GUILayoutOption[] options) => DoLabel(new GUIContent(image), GUI.skin.box, options, "box");
		public static void Box(string text, params GUILayoutOption[] options) => DoLabel(new GUIContent(text), GUI.skin.box, options, "box");
		public static void Box(GUIContent content, params GUILayoutOption[] options) => DoLabel(content, GUI.skin.box, options, "box");
		public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] options) => DoLabel(new GUIContent(image), style, options, "box");
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) => DoLabel(new GUIContent(text), style, options, "box");
		public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => DoLabel(content, style, options, "box");

		public static bool Button(Texture image, params GUILayoutOption[] options) => DoButton(new GUIContent(image), GUI.skin.button, options, false);
		public static bool Button(string text, params GUILayoutOption[] options) => DoButton(new GUIContent(text), GUI.skin.button, options, false);
		public static bool Button(GUIContent content, params GUILayoutOption[] options) => DoButton(content, GUI.skin.button, options, false);
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) => DoButton(new GUIContent(image), style, options, false);
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => DoButton(new GUIContent(text), style, options, false);
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => DoButton(content, style, options, false);

		public static bool RepeatButton(Texture image, params GUILayoutOption[] options) => DoButton(new GUIContent(image), GUI.skin.button, options, true);
		public static bool RepeatButton(string text, params GUILayoutOption[] options) => DoButton(new GUIContent(text), GUI.skin.button, options, true);
		public static bool RepeatButton(GUIContent content, params GUILayoutOption[] options) => DoButton(content, GUI.skin.button, options, true);
		public static bool RepeatButton(Texture image, GUIStyle style, params GUILayoutOption[] options) => DoButton(new GUIContent(image), style, options, true);
		public static bool RepeatButton(string text, GUIStyle style, params GUILayoutOption[] options) => DoButton(new GUIContent(text), style, options, true);
		public static bool RepeatButton(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => DoButton(content, style, options, true);

		public static bool Toggle(bool value, Texture image, params GUILayoutOption[] options) => DoToggle(value, new GUIContent(image), GUI.skin.toggle, options);
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => DoToggle(value, new GUIContent(text), GUI.skin.toggle, options);
		public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) => DoToggle(value, content, GUI.skin.toggle, options);
		public static bool Toggle(bool value, Texture image, GUIStyle style, params GUILayoutOption[] options) => DoToggle(value, new GUIContent(image), style, options);
		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) => DoToggle(value, new GUIContent(text), style, options);
		public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options) => DoToggle(value, content, style, options);

		public static string TextField(string text, params GUILayoutOption[] options) => DoField(text, -1, '\0', false, GUI.skin.textField, options);
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) => DoField(text, maxLength, '\0', false, GUI.skin.textField, options);
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) => DoField(text, -1, '\0', false, style, options);
		public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) => DoField(text, maxLength, '\0', false, style, options);

		public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) => DoField(password, -1, maskChar, false, GUI.skin.textField, options);
		public static string PasswordField(string password, char maskChar, int maxLength, params GUILayoutOption[] options) => DoField(password, maxLength, maskChar, false, GUI.skin.textField, options);
		public static string PasswordField(string password, char maskChar, GUIStyle style, params GUILayoutOption[] options) => DoField(password, -1, maskChar, false, style, options);
		public static string PasswordField(string password, char maskChar, int maxLength, GUIStyle style, params GUILayoutOption[] options) => DoField(password, maxLength, maskChar, false, style, options);

		public static string TextArea(string text, params GUILayoutOption[] options) => DoField(text, -1, '\0', true, GUI.skin.textArea, options);
		public static string TextArea(string text, int maxLength, params GUILayoutOption[] options) => DoField(text, maxLength, '\0', true, GUI.skin.textArea, options);
		public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) => DoField(text, -1, '\0', true, style, options);
		public static string TextArea(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) => DoField(text, maxLength, '\0', true, style, options);

		/// <summary>
		/// xCount is ignored in this stub, unlike Unity, which lays the cells out in rows of
		/// xCount; here all cells are recorded as a single grid line.
		/// </summary>
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) => DoGrid(selected, GUIContent.Of(texts), GUI.skin.button, options);
		public static int SelectionGrid(int selected, Texture[] images, int xCount, params GUILayoutOption[] options) => DoGrid(selected, GUIContent.Of(images), GUI.skin.button, options);
		public static int SelectionGrid(int selected, GUIContent[] content, int xCount, params GUILayoutOption[] options) => DoGrid(selected, content, GUI.skin.button, options);
		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options) => DoGrid(selected, GUIContent.Of(texts), style, options);
		public static int SelectionGrid(int selected, Texture[] images, int xCount, GUIStyle style, params GUILayoutOption[] options) => DoGrid(selected, GUIContent.Of(images), style, options);
		public static int SelectionGrid(int selected, GUIContent[] content, int xCount, GUIStyle style, params GUILayoutOption[] options) => DoGrid(selected, content, style, options);

		public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) => DoGrid(selected, GUIContent.Of(texts), GUI.skin.button, options);
		public static int Toolbar(int selected, Texture[] images, params GUILayoutOption[] options) => DoGrid(selected, GUIContent.Of(images), GUI.skin.button, options);
		public static int Toolbar(int selected, GUIContent[] content, params GUILayoutOption[] options) => DoGrid(selected, content, GUI.skin.button, options);
		public static int Toolbar(int selected, string[] texts, GUIStyle style, params GUILayoutOption[] options) => DoGrid(selected, GUIContent.Of(texts), style, options);
		public static int Toolbar(int selected, Texture[] images, GUIStyle style, params GUILayoutOption[] options) => DoGrid(selected, GUIContent.Of(images), style, options);
		public static int Toolbar(int selected, GUIContent[] content, GUIStyle style, params GUILayoutOption[] options) => DoGrid(selected, content, style, options);

		/// <summary>
		/// The slider and thumb styles are ignored here, and the value comes back unchanged because
		/// GUIRecorder.Slider only records it, while Unity lets the user drag it; vertical sliders
		/// are also sized with the horizontal slider style.
		/// </summary>
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => DoSlider(value, leftValue, rightValue, options);
		public static float HorizontalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options) => DoSlider(value, leftValue, rightValue, options);
		public static float VerticalSlider(float value, float topValue, float bottomValue, params GUILayoutOption[] options) => DoSlider(value, topValue, bottomValue, options);
		public static float VerticalSlider(float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options) => DoSlider(value, topValue, bottomValue, options);

		/// <summary>
		/// The size and value limits are ignored in this stub and the value is returned as given,
		/// whereas Unity's scrollbar can be dragged between its limits.
		/// </summary>
		public static float HorizontalScrollbar(float value, float size, float leftValue, float rightValue, params GUILayoutOption[] options) => DoScrollbar(value, options);
		public static float HorizontalScrollbar(float value, float size, float leftValue, float rightValue, GUIStyle style, params GUILayoutOption[] options) => DoScrollbar(value, options);
		public static float VerticalScrollbar(float value, float size, float topValue, float bottomValue, params GUILayoutOption[] options) => DoScrollbar(value, options);
		public static float VerticalScrollbar(float value, float size, float topValue, float bottomValue, GUIStyle style, params GUILayoutOption[] options) => DoScrollbar(value, options);

		/// <summary>
		/// Space and FlexibleSpace insert nothing in this stub, unlike Unity, where they push the
		/// following controls along the current layout group.
		/// </summary>
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }

		/// <summary>
		/// These groups arrange nothing here: only the text and GUIContent overloads record their
		/// content as a box line, and the image overload records nothing, while Unity draws the
		/// content as the group's background.
		/// </summary>
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void BeginHorizontal(string text, GUIStyle style, params GUILayoutOption[] options) => GUIRecorder.Label(new GUIContent(text), "box");
		public static void BeginHorizontal(Texture image, GUIStyle style, params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => GUIRecorder.Label(content, "box");
		public static void EndHorizontal() { }

		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) => GUIRecorder.Label(new GUIContent(text), "box");
		public static void BeginVertical(Texture image, GUIStyle style, params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => GUIRecorder.Label(content, "box");
		public static void EndVertical() { }

		public static void BeginArea(Rect screenRect) => GUI.BeginGroup(screenRect);
		public static void BeginArea(Rect screenRect, string text) => GUI.BeginGroup(screenRect, text);
		public static void BeginArea(Rect screenRect, Texture image) => GUI.BeginGroup(screenRect, image);
		public static void BeginArea(Rect screenRect, GUIContent content) => GUI.BeginGroup(screenRect, content);
		public static void BeginArea(Rect screenRect, GUIStyle style) => GUI.BeginGroup(screenRect, style);
		public static void BeginArea(Rect screenRect, string text, GUIStyle style) => GUI.BeginGroup(screenRect, text, style);
		/// <summary>
		/// The style is not passed on for this overload, unlike the other overloads that take one,
		/// and unlike Unity, which draws the area's background with it.
		/// </summary>
		public static void BeginArea(Rect screenRect, Texture image, GUIStyle style) => GUI.BeginGroup(screenRect, image);
		public static void BeginArea(Rect screenRect, GUIContent content, GUIStyle style) => GUI.BeginGroup(screenRect, content, style);
		public static void EndArea() => GUI.EndGroup();

		// The content size is not laid out, so the scroll position is only kept from going negative.
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => DoScrollView(scrollPosition);
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) => DoScrollView(scrollPosition);
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) => DoScrollView(scrollPosition);
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) => DoScrollView(scrollPosition);
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) => DoScrollView(scrollPosition);
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUIStyle background, params GUILayoutOption[] options) => DoScrollView(scrollPosition);
		public static void EndScrollView() => GUIRecorder.PopGroup();

		static Vector2 DoScrollView(Vector2 scroll)
		{
			scroll.x = Mathf.Max(0, scroll.x);
			scroll.y = Mathf.Max(0, scroll.y);
			GUIRecorder.PushGroup(Vector2.zero);
			return scroll;
		}

		/// <summary>
		/// Style and layout options are ignored in this stub, whereas Unity's GUILayout.Window fits
		/// the window to its contents.
		/// </summary>
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) => GUI.DoWindow(id, screenRect, func, new GUIContent(text));
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, Texture image, params GUILayoutOption[] options) => GUI.DoWindow(id, screenRect, func, new GUIContent(image));
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, params GUILayoutOption[] options) => GUI.DoWindow(id, screenRect, func, content);
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options) => GUI.DoWindow(id, screenRect, func, new GUIContent(text));
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, Texture image, GUIStyle style, params GUILayoutOption[] options) => GUI.DoWindow(id, screenRect, func, new GUIContent(image));
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, GUIStyle style, params GUILayoutOption[] options) => GUI.DoWindow(id, screenRect, func, content);

		public static GUILayoutOption Width(float width) => new GUILayoutOption(GUILayoutOption.Type.fixedWidth, width);
		public static GUILayoutOption Height(float height) => new GUILayoutOption(GUILayoutOption.Type.fixedHeight, height);
		public static GUILayoutOption MinWidth(float minWidth) => new GUILayoutOption(GUILayoutOption.Type.minWidth, minWidth);
		public static GUILayoutOption MaxWidth(float maxWidth) => new GUILayoutOption(GUILayoutOption.Type.maxWidth, maxWidth);
		public static GUILayoutOption MinHeight(float minHeight) => new GUILayoutOption(GUILayoutOption.Type.minHeight, minHeight);
		public static GUILayoutOption MaxHeight(float maxHeight) => new GUILayoutOption(GUILayoutOption.Type.maxHeight, maxHeight);
		/// <summary>
		/// Sized never reads the stretch options in this stub, so ExpandWidth and ExpandHeight
		/// change no size, unlike Unity's layout.
		/// </summary>
		public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption(GUILayoutOption.Type.stretchWidth, expand ? 1 : 0);
		public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption(GUILayoutOption.Type.stretchHeight, expand ? 1 : 0);

		static void DoLabel(GUIContent content, GUIStyle style, GUILayoutOption[] options, string kind)
		{
			GUILayoutUtility.Place(content, style, options);
			GUIRecorder.Label(content, kind);
		}

		static bool DoButton(GUIContent content, GUIStyle style, GUILayoutOption[] options, bool repeat)
		{
			GUILayoutUtility.Place(content, style, options);
			return GUIRecorder.Button(content, repeat);
		}

		static bool DoToggle(bool value, GUIContent content, GUIStyle style, GUILayoutOption[] options)
		{
			GUILayoutUtility.Place(content, style, options);
			return GUIRecorder.Toggle(value, content);
		}

		static string DoField(string text, int maxLength, char mask, bool multiline, GUIStyle style, GUILayoutOption[] options)
		{
			GUILayoutUtility.Place(new GUIContent(text), style, options);
			return GUIRecorder.TextField(text, maxLength, mask, multiline);
		}

		static int DoGrid(int selected, GUIContent[] content, GUIStyle style, GUILayoutOption[] options)
		{
			GUILayoutUtility.Place(content != null && content.Length > 0 ? content[0] : GUIContent.none, style, options);
			return GUIRecorder.Grid(selected, content);
		}

		static float DoSlider(float value, float left, float right, GUILayoutOption[] options)
		{
			GUILayoutUtility.Place(GUIContent.none, GUI.skin.horizontalSlider, options);
			return GUIRecorder.Slider(value, left, right);
		}

		static float DoScrollbar(float value, GUILayoutOption[] options)
		{
			GUILayoutUtility.Place(GUIContent.none, GUI.skin.horizontalScrollbar, options);
			return GUIRecorder.Scrollbar(value);
		}
	}

	public class GUILayoutUtility
	{
		static Rect lastRect;

		// The rect of the last layout control: its size from the options or the style's estimate (not placed).
		public static Rect GetLastRect() => lastRect;

		internal static Rect Place(GUIContent content, GUIStyle style, GUILayoutOption[] options)
			=> lastRect = Sized((style ?? GUI.skin.label).CalcSize(content ?? GUIContent.none), options);

		static Rect Sized(Vector2 size, GUILayoutOption[] options)
		{
			if (options != null)
				foreach (GUILayoutOption o in options)
				{
					if (o == null) continue;
					switch (o.type)
					{
						case GUILayoutOption.Type.fixedWidth: size.x = o.value; break;
						case GUILayoutOption.Type.fixedHeight: size.y = o.value; break;
						case GUILayoutOption.Type.minWidth: size.x = Mathf.Max(size.x, o.value); break;
						case GUILayoutOption.Type.maxWidth: size.x = Mathf.Min(size.x, o.value); break;
						case GUILayoutOption.Type.minHeight: size.y = Mathf.Max(size.y, o.value); break;
						case GUILayoutOption.Type.maxHeight: size.y = Mathf.Min(size.y, o.value); break;
					}
				}
			return new Rect(0, 0, size.x, size.y);
		}
	}
}
