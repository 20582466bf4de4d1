// Stand-in for the Unity engine: Application, scene loading, Screen, SystemInfo, SceneManager.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static bool isWebPlayer => false;
		public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// A fixed folder under the user profile, created on each read; Unity builds the path from
		/// the company and product names.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		public static void LoadLevel(string name) { SceneLoading.Request(name); }
		public static void LoadLevel(int index) { SceneLoading.Request(SceneLoading.NameOf(index)); }
		public static AsyncOperation LoadLevelAsync(string name) { return SceneLoading.RequestAsync(name); }
		public static AsyncOperation LoadLevelAsync(int index) { return SceneLoading.RequestAsync(SceneLoading.NameOf(index)); }
		public static bool CanStreamedLevelBeLoaded(string name) { return SceneLoading.Exists(name); }
		public static bool CanStreamedLevelBeLoaded(int index) { return SceneLoading.Exists(SceneLoading.NameOf(index)); }
		public static float GetStreamProgressForLevel(string name) { return SceneLoading.Exists(name) ? 1f : 0f; }
		public static float GetStreamProgressForLevel(int index) { return GetStreamProgressForLevel(SceneLoading.NameOf(index)); }

		/// <summary>
		/// Only prints the address; Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void ExternalCall(string functionName, params object[] args)
		{
			Console.WriteLine("ExternalCall: " + functionName + "(" + string.Join(", ", Array.ConvertAll(args ?? Array.Empty<object>(), a => a?.ToString() ?? "null")) + ")");
		}
		/// <summary>
		/// No image is written: both overloads only print the name, and superSize is ignored, where
		/// Unity saves a PNG.
		/// </summary>
		public static void CaptureScreenshot(string filename) { Console.WriteLine("CaptureScreenshot: " + filename); }
		public static void CaptureScreenshot(string filename, int superSize) { Console.WriteLine("CaptureScreenshot: " + filename); }
		public static void Quit() { EngineLoop.Quit(); }
	}

	// scene names by build index, and the progress of LoadLevelAsync
	internal static class SceneLoading
	{
		internal static readonly List<string> sceneNames = new List<string> { "FirstScene", "MenuServerList", "GamePlay" };
		internal static AsyncOperation current;
		static string currentName;

		internal static string NameOf(int index) { return index >= 0 && index < sceneNames.Count ? sceneNames[index] : index.ToString(); }
		internal static int IndexOf(string name)
		{
			int i = sceneNames.IndexOf(name);
			if (i < 0) { sceneNames.Add(name); i = sceneNames.Count - 1; }
			return i;
		}
		internal static bool Exists(string name)
		{
			if (EngineLoop.SceneExists != null) return EngineLoop.SceneExists(name);
			return sceneNames.Contains(name);
		}
		internal static void Request(string name)
		{
			if (EngineLoop.inFrame || EngineLoop.loadingScene) EngineLoop.pendingScene = name;
			else EngineLoop.LoadScene(name);
		}
		internal static AsyncOperation RequestAsync(string name)
		{
			current = new AsyncOperation();
			currentName = name;
			return current;
		}
		// each frame: progress climbs to 0.9, holds until activation is allowed, then the scene loads at the frame's end
		internal static void Advance()
		{
			if (current == null) return;
			if (current.progressValue < 0.9f)
			{
				current.progressValue = Math.Min(0.9f, current.progressValue + 0.3f);
				if (current.progressValue > 0.89f) current.progressValue = 0.9f;
				return;
			}
			if (!current.allowSceneActivation) return;
			EngineLoop.pendingScene = currentName;
			EngineLoop.pendingSceneOp = current;
			current = null;
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		static int w = 1280, h = 720;
		/// <summary>
		/// A fixed list at 60 Hz, not the monitor's modes as in Unity.
		/// </summary>
		static readonly Resolution[] modes =
		{
			Mode(640, 480), Mode(800, 600), Mode(1024, 768), Mode(1280, 720), Mode(1280, 1024),
			Mode(1366, 768), Mode(1600, 900), Mode(1920, 1080),
		};
		static Resolution Mode(int width, int height) { return new Resolution { width = width, height = height, refreshRate = 60 }; }

		public static int width => w;
		public static int height => h;
		public static bool fullScreen { get; set; }
		public static Resolution[] resolutions => (Resolution[])modes.Clone();
		public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
		/// <summary>
		/// preferredRefreshRate is ignored and only the stored size changes; Unity also resizes the
		/// game window.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			w = width;
			h = height;
			fullScreen = fullscreen;
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = Environment.MachineName + "/" + Environment.UserName;
				byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(id));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }
	}
}

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static void BeginSample(string name) { }
		public static void EndSample() { }
	}
}
