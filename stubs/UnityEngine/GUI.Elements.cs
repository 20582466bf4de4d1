// Stand-in for the Unity engine's IMGUI: the legacy GUI elements (GUIText, GUITexture, GUILayer) keep their values only.
namespace UnityEngine
{
	public class GUIElement : Behaviour
	{
		public bool HitTest(Vector3 screenPosition) => GetScreenRect().Contains(screenPosition);
		/// <summary>
		/// This is always an empty rect, so HitTest is false for every point; Unity measures the
		/// element on screen.
		/// </summary>
		public Rect GetScreenRect() => new Rect(0, 0, 0, 0);
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public Color color = Color.white;
		public TextAnchor anchor;
		public float lineSpacing = 1f;
		public float tabSize = 4f;
		public bool richText = true;
		public Vector2 pixelOffset;
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		public RectOffset border = new RectOffset();
	}

	public class GUILayer : Behaviour
	{
		public GUIElement HitTest(Vector3 screenPosition) => null;
	}


	public partial class MonoBehaviour
	{
		public bool useGUILayout = true;
	}

	public partial class Component
	{
		public GUIText guiText => GetComponent<GUIText>();
		public GUITexture guiTexture => GetComponent<GUITexture>();
	}
}
