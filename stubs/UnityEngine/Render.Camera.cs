// Stand-in for the Unity engine: cameras, lights and scene render settings (values kept, a plain pinhole projection; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static readonly List<Camera> all = new List<Camera>();

		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;

		protected internal override void EngineAttached()
		{
			base.EngineAttached();
			if (!all.Contains(this))
				all.Add(this);
		}

		protected internal override void EngineDetached()
		{
			base.EngineDetached();
			all.Remove(this);
		}

		bool Live => this != null && enabled && gameObject != null && gameObject.activeInHierarchy;

		// The first live camera tagged MainCamera, else the first live camera, else the first camera.
		public static Camera main
		{
			get
			{
				all.RemoveAll(c => c == null);
				foreach (var c in all)
					if (c.Live && c.gameObject.tag == "MainCamera")
						return c;
				foreach (var c in all)
					if (c.Live)
						return c;
				return all.Count > 0 ? all[0] : null;
			}
		}

		// No rendering happens here, so the current camera is the main one.
		public static Camera current => main;

		// The screen is the fixed 1280x720 one; the camera's rect picks its part.
		const float screenW = 1280f, screenH = 720f;

		public Rect pixelRect => new Rect(rect.x * W, rect.y * H, rect.width * W, rect.height * H);
		public int pixelWidth => (int)(rect.width * W);
		public int pixelHeight => (int)(rect.height * H);

		float W => targetTexture != null ? targetTexture.width : screenW;
		float H => targetTexture != null ? targetTexture.height : screenH;

		public void Render() { }

		// Pixels per world unit at depth 1.
		float Focal => pixelHeight * 0.5f / (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0);

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var t = transform;
			Vector3 p = Quaternion.Inverse(t.rotation) * (position - t.position);
			var r = pixelRect;
			float f = Focal;
			float k = Math.Abs(p.z) < 1e-6f ? f / 1e-6f : f / p.z;
			return new Vector3(r.x + r.width * 0.5f + p.x * k, r.y + r.height * 0.5f + p.y * k, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var t = transform;
			var r = pixelRect;
			float f = Focal;
			float k = position.z / f;
			var p = new Vector3((position.x - r.x - r.width * 0.5f) * k, (position.y - r.y - r.height * 0.5f) * k, position.z);
			return t.position + t.rotation * p;
		}
	}

	public class Light : Behaviour
	{
	}

	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public static class RenderSettings
	{
		public static bool fog;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogDensity = 0.01f;
		public static Material skybox;
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
	}

	public enum LightmapsMode { NonDirectional = 0, CombinedDirectional = 1, SeparateDirectional = 2 }

	public class LightmapData
	{
		public Texture2D lightmapLight;
		public Texture2D lightmapDir;
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
		public static LightmapsMode lightmapsMode = LightmapsMode.NonDirectional;
	}

	public static class StaticBatchingUtility
	{
		// Batching is a drawing matter; nothing is drawn here, so the objects stay as they are.
		public static void Combine(GameObject staticBatchRoot) { }
	}

	public static class Graphics
	{
		// Nothing is drawn.
		public static void DrawTexture(Rect screenRect, Texture texture) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color) { }
	}
}
