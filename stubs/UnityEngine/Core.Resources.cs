// Stand-in for the Unity engine: Resources (files shipped in the host's Resources folder), TextAsset, ScriptableObject, LayerMask.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public byte[] bytes => (byte[])data.Clone();
		public string text => Encoding.UTF8.GetString(data);
		public override string ToString() { return text; }
	}

	public class ScriptableObject : Object { }

	public static class Resources
	{
		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = FindFile(path);
			if (file == null) return null;
			byte[] bytes = File.ReadAllBytes(file);
			string name = Path.GetFileNameWithoutExtension(file);
			string ext = Path.GetExtension(file).ToLowerInvariant();
			bool image = ext == ".png" || ext == ".jpg" || ext == ".jpeg";
			Object result = null;
			// Only two kinds load here: Texture2D from .png, .jpg or .jpeg files, and TextAsset
			// from any other file. Any other requested type gives null, unlike Unity, which also
			// loads prefabs, audio and other asset kinds.
			if (systemTypeInstance.IsAssignableFrom(typeof(Texture2D)) && (image || systemTypeInstance != typeof(Object)))
			{
				Texture2D tex = new Texture2D(2, 2);
				if (tex.LoadImage(bytes)) result = tex;
			}
			else if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				result = new TextAsset(bytes);
			if (result != null) result.name = name;
			return result;
		}
		/// <summary>
		/// This operation is already complete when it is returned, whereas Unity's unload runs
		/// asynchronously.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Complete(); return op; }

		static string FindFile(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string full = Path.Combine(Root, path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string stem = Path.GetFileName(full);
			foreach (string f in Directory.GetFiles(dir))
				if (Path.GetFileNameWithoutExtension(f) == stem) return f;
			return null;
		}
	}

	public struct LayerMask
	{
		int mask;
		public int value { get { return mask; } set { mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { mask = intVal }; }
	}
}
