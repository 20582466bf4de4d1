// Stand-in for the Unity engine: materials and shaders (properties kept in a dictionary, nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

		public Shader() { }

		// Any shader name is found; the same name gives the same shader.
		public static Shader Find(string name)
		{
			if (name == null)
				return null;
			// Unity's Shader.Find gives null for a shader name it doesn't know; this stub never
			// does for a non-null name.
			if (!found.TryGetValue(name, out var s))
				found[name] = s = new Shader { name = name };
			return s;
		}

		public static void SetGlobalColor(string name, Color value) => globals[name] = value;
		public static void SetGlobalFloat(string name, float value) => globals[name] = value;

		public static Color GetGlobalColor(string name) => globals.TryGetValue(name, out var v) && v is Color c ? c : new Color(0f, 0f, 0f, 0f);
		public static float GetGlobalFloat(string name) => globals.TryGetValue(name, out var v) && v is float f ? f : 0f;
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public int renderQueue = 2000;

		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			if (source == null)
				return;
			name = source.name;
			CopyPropertiesFromMaterial(source);
		}

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
		public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

		T Get<T>(string name, T otherwise) => props.TryGetValue(name, out var v) && v is T t ? t : otherwise;

		/// <summary>
		/// Unity asks the shader whether it has the property; here it is true only for names set on
		/// this material or copied into it.
		/// </summary>
		public bool HasProperty(string name) => props.ContainsKey(name);

		public Color GetColor(string name) => Get(name, new Color(1f, 1f, 1f, 1f));
		public void SetColor(string name, Color value) => props[name] = value;
		public float GetFloat(string name) => Get(name, 0f);
		public void SetFloat(string name, float value) => props[name] = value;
		public int GetInt(string name) => (int)GetFloat(name);
		public void SetInt(string name, int value) => props[name] = (float)value;
		public Texture GetTexture(string name) => Get<Texture>(name, null);
		public void SetTexture(string name, Texture value) => props[name] = value;
		public Vector4 GetVector(string name) => Get(name, new Vector4(0f, 0f, 0f, 0f));
		public void SetVector(string name, Vector4 value) => props[name] = value;
		public void SetVectorArray(string name, Vector4[] values) => props[name] = values == null ? null : (Vector4[])values.Clone();
		public Vector2 GetTextureOffset(string name) => Get(name + "#offset", new Vector2(0f, 0f));
		public void SetTextureOffset(string name, Vector2 value) => props[name + "#offset"] = value;
		public Vector2 GetTextureScale(string name) => Get(name + "#scale", new Vector2(1f, 1f));
		public void SetTextureScale(string name, Vector2 value) => props[name + "#scale"] = value;

		// Takes the other material's shader and every property value.
		public void CopyPropertiesFromMaterial(Material other)
		{
			if (other == null)
				return;
			shader = other.shader;
			renderQueue = other.renderQueue;
			props.Clear();
			foreach (var kv in other.props)
				props[kv.Key] = kv.Value;
		}
	}
}
