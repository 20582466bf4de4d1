// Stand-in for the Unity engine's IMGUI: the GUI class (controls at fixed rects; recorded, not drawn).
namespace UnityEngine
{
	public class GUI
	{
		public delegate void WindowFunction(int id);

		static readonly GUISkin defaultSkin = new GUISkin { name = "DefaultSkin" };
		static GUISkin s_Skin;

		// Never null: without a skin of its own the GUI uses the default skin.
		public static GUISkin skin { get => s_Skin ? s_Skin : defaultSkin; set => s_Skin = value; }
		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static bool enabled = true;
		public static bool changed;
		public static int depth;
		public static string tooltip = "";
		public static Matrix4x4 matrix = Matrix4x4.identity;

		// Each pass starts from the plain state, as each OnGUI does.
		internal static void ResetState()
		{
			s_Skin = null;
			color = backgroundColor = contentColor = Color.white;
			enabled = true;
			changed = false;
			tooltip = "";
			matrix = Matrix4x4.identity;
		}

		/// <summary>
		/// Every control below ignores its rect and its style. Only the content and a control kind
		/// ("label", "box") reach GUIRecorder, whereas Unity lays out, draws and hit-tests with
		/// them.
		/// </summary>
		public static void Label(Rect position, string text) => GUIRecorder.Label(new GUIContent(text), "label");
		public static void Label(Rect position, Texture image) => GUIRecorder.Label(new GUIContent(image), "label");
		public static void Label(Rect position, GUIContent content) => GUIRecorder.Label(content, "label");
		public static void Label(Rect position, string text, GUIStyle style) => GUIRecorder.Label(new GUIContent(text), "label");
		public static void Label(Rect position, Texture image, GUIStyle style) => GUIRecorder.Label(new GUIContent(image), "label");
		public static void Label(Rect position, GUIContent content, GUIStyle style) => GUIRecorder.Label(content, "label");

		public static void Box(Rect position, string text) => GUIRecorder.Label(new GUIContent(text), "box");
		public static void Box(Rect position, Texture image) => GUIRecorder.Label(new GUIContent(image), "box");
		public static void Box(Rect position, GUIContent content) => GUIRecorder.Label(content, "box");
		public static void Box(Rect position, string text, GUIStyle style) => GUIRecorder.Label(new GUIContent(text), "box");
		public static void Box(Rect position, Texture image, GUIStyle style) => GUIRecorder.Label(new GUIContent(image), "box");
		public static void Box(Rect position, GUIContent content, GUIStyle style) => GUIRecorder.Label(content, "box");

		public static bool Button(Rect position, string text) => GUIRecorder.Button(new GUIContent(text), false);
		public static bool Button(Rect position, Texture image) => GUIRecorder.Button(new GUIContent(image), false);
		public static bool Button(Rect position, GUIContent content) => GUIRecorder.Button(content, false);
		public static bool Button(Rect position, string text, GUIStyle style) => GUIRecorder.Button(new GUIContent(text), false);
		public static bool Button(Rect position, Texture image, GUIStyle style) => GUIRecorder.Button(new GUIContent(image), false);
		public static bool Button(Rect position, GUIContent content, GUIStyle style) => GUIRecorder.Button(content, false);

		public static bool RepeatButton(Rect position, string text) => GUIRecorder.Button(new GUIContent(text), true);
		public static bool RepeatButton(Rect position, Texture image) => GUIRecorder.Button(new GUIContent(image), true);
		public static bool RepeatButton(Rect position, GUIContent content) => GUIRecorder.Button(content, true);
		public static bool RepeatButton(Rect position, string text, GUIStyle style) => GUIRecorder.Button(new GUIContent(text), true);
		public static bool RepeatButton(Rect position, Texture image, GUIStyle style) => GUIRecorder.Button(new GUIContent(image), true);
		public static bool RepeatButton(Rect position, GUIContent content, GUIStyle style) => GUIRecorder.Button(content, true);

		public static bool Toggle(Rect position, bool value, string text) => GUIRecorder.Toggle(value, new GUIContent(text));
		public static bool Toggle(Rect position, bool value, Texture image) => GUIRecorder.Toggle(value, new GUIContent(image));
		public static bool Toggle(Rect position, bool value, GUIContent content) => GUIRecorder.Toggle(value, content);
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) => GUIRecorder.Toggle(value, new GUIContent(text));
		public static bool Toggle(Rect position, bool value, Texture image, GUIStyle style) => GUIRecorder.Toggle(value, new GUIContent(image));
		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style) => GUIRecorder.Toggle(value, content);

		public static string TextField(Rect position, string text) => GUIRecorder.TextField(text, -1, '\0', false);
		public static string TextField(Rect position, string text, int maxLength) => GUIRecorder.TextField(text, maxLength, '\0', false);
		public static string TextField(Rect position, string text, GUIStyle style) => GUIRecorder.TextField(text, -1, '\0', false);
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) => GUIRecorder.TextField(text, maxLength, '\0', false);

		public static string PasswordField(Rect position, string password, char maskChar) => GUIRecorder.TextField(password, -1, maskChar, false);
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength) => GUIRecorder.TextField(password, maxLength, maskChar, false);
		public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style) => GUIRecorder.TextField(password, -1, maskChar, false);
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style) => GUIRecorder.TextField(password, maxLength, maskChar, false);

		public static string TextArea(Rect position, string text) => GUIRecorder.TextField(text, -1, '\0', true);
		public static string TextArea(Rect position, string text, int maxLength) => GUIRecorder.TextField(text, maxLength, '\0', true);
		public static string TextArea(Rect position, string text, GUIStyle style) => GUIRecorder.TextField(text, -1, '\0', true);
		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style) => GUIRecorder.TextField(text, maxLength, '\0', true);

		/// <summary>
		/// The column count is ignored, so the grid differs from the toolbar only by name.
		/// </summary>
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) => GUIRecorder.Grid(selected, GUIContent.Of(texts));
		public static int SelectionGrid(Rect position, int selected, Texture[] images, int xCount) => GUIRecorder.Grid(selected, GUIContent.Of(images));
		public static int SelectionGrid(Rect position, int selected, GUIContent[] content, int xCount) => GUIRecorder.Grid(selected, content);
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style) => GUIRecorder.Grid(selected, GUIContent.Of(texts));
		public static int SelectionGrid(Rect position, int selected, Texture[] images, int xCount, GUIStyle style) => GUIRecorder.Grid(selected, GUIContent.Of(images));
		public static int SelectionGrid(Rect position, int selected, GUIContent[] content, int xCount, GUIStyle style) => GUIRecorder.Grid(selected, content);

		public static int Toolbar(Rect position, int selected, string[] texts) => GUIRecorder.Grid(selected, GUIContent.Of(texts));
		public static int Toolbar(Rect position, int selected, Texture[] images) => GUIRecorder.Grid(selected, GUIContent.Of(images));
		public static int Toolbar(Rect position, int selected, GUIContent[] content) => GUIRecorder.Grid(selected, content);
		public static int Toolbar(Rect position, int selected, string[] texts, GUIStyle style) => GUIRecorder.Grid(selected, GUIContent.Of(texts));
		public static int Toolbar(Rect position, int selected, Texture[] images, GUIStyle style) => GUIRecorder.Grid(selected, GUIContent.Of(images));
		public static int Toolbar(Rect position, int selected, GUIContent[] content, GUIStyle style) => GUIRecorder.Grid(selected, content);

		/// <summary>
		/// Slider direction is not passed on: horizontal and vertical sliders record the same
		/// thing.
		/// </summary>
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) => GUIRecorder.Slider(value, leftValue, rightValue);
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb) => GUIRecorder.Slider(value, leftValue, rightValue);
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) => GUIRecorder.Slider(value, topValue, bottomValue);
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb) => GUIRecorder.Slider(value, topValue, bottomValue);

		/// <summary>
		/// The thumb size and both limits are dropped; only the current value reaches GUIRecorder,
		/// so nothing here keeps it within the range the way Unity does.
		/// </summary>
		public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue) => GUIRecorder.Scrollbar(value);
		public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue, GUIStyle style) => GUIRecorder.Scrollbar(value);
		public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue) => GUIRecorder.Scrollbar(value);
		public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue, GUIStyle style) => GUIRecorder.Scrollbar(value);

		public static void BeginGroup(Rect position) => GUIRecorder.PushGroup(position.position);
		public static void BeginGroup(Rect position, string text) { GUIRecorder.Label(new GUIContent(text), "box"); GUIRecorder.PushGroup(position.position); }
		/// <summary>
		/// The Texture and GUIStyle overloads record no box, while the string and GUIContent ones
		/// record their content as a "box" label before pushing the offset.
		/// </summary>
		public static void BeginGroup(Rect position, Texture image) => GUIRecorder.PushGroup(position.position);
		public static void BeginGroup(Rect position, GUIContent content) { GUIRecorder.Label(content, "box"); GUIRecorder.PushGroup(position.position); }
		public static void BeginGroup(Rect position, GUIStyle style) => GUIRecorder.PushGroup(position.position);
		public static void BeginGroup(Rect position, string text, GUIStyle style) { GUIRecorder.Label(new GUIContent(text), "box"); GUIRecorder.PushGroup(position.position); }
		public static void BeginGroup(Rect position, GUIContent content, GUIStyle style) { GUIRecorder.Label(content, "box"); GUIRecorder.PushGroup(position.position); }
		public static void EndGroup() => GUIRecorder.PopGroup();

		// The scroll position is kept inside the room the view rect leaves.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => BeginScrollView(position, scrollPosition, viewRect, false, false);
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) => BeginScrollView(position, scrollPosition, viewRect, false, false);
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) => BeginScrollView(position, scrollPosition, viewRect, alwaysShowHorizontal, alwaysShowVertical);
		/// <summary>
		/// The always-show flags and scrollbar styles have no effect, and nothing clips the
		/// contents to the view.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0, Mathf.Max(0, viewRect.width - position.width));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0, Mathf.Max(0, viewRect.height - position.height));
			GUIRecorder.PushGroup(position.position - scrollPosition);
			return scrollPosition;
		}
		public static void EndScrollView() => GUIRecorder.PopGroup();
		/// <summary>
		/// The scroll-wheel flag is ignored.
		/// </summary>
		public static void EndScrollView(bool handleScrollWheel) => GUIRecorder.PopGroup();

		// A window records its title and runs its function at once.
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) => DoWindow(id, clientRect, func, new GUIContent(text));
		public static Rect Window(int id, Rect clientRect, WindowFunction func, Texture image) => DoWindow(id, clientRect, func, new GUIContent(image));
		public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content) => DoWindow(id, clientRect, func, content);
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) => DoWindow(id, clientRect, func, new GUIContent(text));
		public static Rect Window(int id, Rect clientRect, WindowFunction func, Texture image, GUIStyle style) => DoWindow(id, clientRect, func, new GUIContent(image));
		public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent title, GUIStyle style) => DoWindow(id, clientRect, func, title);

		/// <summary>
		/// Unity runs window functions after the rest of OnGUI and lets a drag move the window.
		/// Here the function runs inside the caller's pass, and the returned rect is always the
		/// given clientRect.
		/// </summary>
		internal static Rect DoWindow(int id, Rect clientRect, WindowFunction func, GUIContent title)
		{
			GUIRecorder.Window(title);
			GUIRecorder.PushGroup(clientRect.position);
			bool wasEnabled = enabled;
			try { func?.Invoke(id); }
			finally { GUIRecorder.PopGroup(); enabled = wasEnabled; }
			return clientRect;
		}

		/// <summary>
		/// These do nothing, so a window never moves, gains focus or changes its order.
		/// </summary>
		public static void DragWindow() { }
		public static void DragWindow(Rect position) { }
		public static void BringWindowToFront(int windowID) { }
		public static void FocusWindow(int windowID) { }

		public static void SetNextControlName(string name) => GUIRecorder.SetNextControlName(name);
		public static string GetNameOfFocusedControl() => GUIRecorder.NameOfFocusedControl();
		public static void FocusControl(string name) => GUIRecorder.FocusControl(name);

		// Nothing is drawn.
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend) { }
	}
}
