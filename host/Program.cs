// Stand-in for the Unity player: the scene table, the frame loop and the host commands on stdin.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace GameHost
{
	public static partial class Program
	{
		// The scenes the game loads by name: the objects and components its code expects there.
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> {
			{ "FirstScene", () => Make("FirstSceneManager", typeof(FirstSceneManager)) },
			{ "MenuServerList", MenuScene },
			{ "GamePlay", GamePlayScene },
		};

		// Art types whose unset fields get a blank placeholder (looked up by name in the engine).
		static readonly string[] artTypes = {
			"Texture", "Texture2D", "RenderTexture", "Material", "AudioClip", "Mesh", "GUISkin", "GUIStyle", "Font", "Shader", "Sprite",
			"PhysicMaterial", "AnimationClip", "TextAsset"
		};

		static bool quit;

		public static int Main(string[] args)
		{
			Start();
			Run(Console.In, Console.Out, true);
			return 0;
		}

		// Hooks the engine to the host and loads the first scene.
		public static void Start(string scene = "FirstScene")
		{
			quit = false;
			EngineLoop.Reset();
			EngineLoop.SceneLoader = LoadScene;
			EngineLoop.SceneExists = scenes.ContainsKey;
			EngineLoop.OnQuit = () => quit = true;
			EngineLoop.LoadScene(scene);
		}

		// Reads host commands until `quit`; at the end of input a service (e.g. a dedicated server)
		// keeps running frames in real time until Application.Quit.
		public static void Run(TextReader input, TextWriter output, bool serveAtEnd)
		{
			string line;
			while (!quit && (line = input.ReadLine()) != null) {
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				string[] words = line.Split(' ', 2);
				string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
				try {
					Command(words[0], arg, output);
				}
				catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException) {
					Console.Error.WriteLine("bad arguments: " + line);
				}
			}
			if (serveAtEnd)
				Frames(int.MaxValue, true);
		}

		static void Command(string name, string arg, TextWriter output)
		{
			switch (name) {
			case "frames":
				Frames(int.Parse(arg, CultureInfo.InvariantCulture), false);
				break;
			case "wait":
				Frames((int)Math.Round(double.Parse(arg, CultureInfo.InvariantCulture) / EngineLoop.frameDelta), true);
				break;
			case "screen":
				output.WriteLine(GUIRecorder.ScreenText());
				output.Flush();
				break;
			case "click":
				GUIRecorder.Click(arg);
				break;
			case "type":
				string[] field = arg.Split(' ', 2);
				GUIRecorder.Type(int.Parse(field[0], CultureInfo.InvariantCulture), field.Length > 1 ? field[1] : string.Empty);
				break;
			case "key":
				Input.HostKeyPress(Key(arg));
				break;
			case "hold":
				Input.HostKeyHold(Key(arg));
				break;
			case "release":
				Input.HostKeyRelease(Key(arg));
				break;
			case "mouse":
				string[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				Input.HostMouseAxes(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
				break;
			case "quit":
				Application.Quit();
				quit = true;
				break;
			default:
				Console.Error.WriteLine("unknown command: " + name);
				break;
			}
		}

		static KeyCode Key(string name)
		{
			return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
		}

		// Runs n frames; paced ones keep to real time.
		static void Frames(int n, bool paced)
		{
			Stopwatch clock = Stopwatch.StartNew();
			for (int i = 1; i <= n && !quit; i++) {
				try {
					EngineLoop.RunFrame();
				}
				catch (Exception e) {
					Console.Error.WriteLine(e);
				}
				if (paced) {
					int ahead = (int)(i * EngineLoop.frameDelta * 1000 - clock.ElapsedMilliseconds);
					if (ahead > 0)
						Thread.Sleep(ahead);
				}
			}
		}

		// The engine wakes the scene's objects once the scene is built.
		static bool LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
				return false;
			build();
			return true;
		}

		// A scene object with its components, their unset art filled.
		static GameObject Make(string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			foreach (Type t in components)
				FillArt(go.AddComponent(t));
			return go;
		}

		// Fills the art fields left unset with blank placeholders; an array of art left null is empty,
		// and one made with its size (by the code, or the scene for the indexes the code reads) has a
		// placeholder at each index.
		static void FillArt(object target)
		{
			for (Type t = target.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))
						continue;
					object value = f.GetValue(target);
					if (f.FieldType.IsArray && IsArt(f.FieldType.GetElementType())) {
						Array art = (Array)value ?? Array.CreateInstance(f.FieldType.GetElementType(), 0);
						for (int i = 0; i < art.Length; i++)
							if (art.GetValue(i) == null)
								art.SetValue(Blank(f.FieldType.GetElementType(), f.Name), i);
						f.SetValue(target, art);
					}
					else if (IsArt(f.FieldType) && (value == null || (value is UnityEngine.Object o && o == null)))
						f.SetValue(target, Blank(f.FieldType, f.Name));
				}
			}
		}

		static bool IsArt(Type t)
		{
			return t.Assembly == typeof(GameObject).Assembly && Array.IndexOf(artTypes, t.Name) >= 0;
		}

		// A blank instance through the constructor with the fewest parameters (sizes 1, no texts); a
		// texture is named after the field it fills (an image-only button shows it on the screen).
		static object Blank(Type t, string name)
		{
			if (t.IsAbstract)
				t = t.Assembly.GetType("UnityEngine.Texture2D");
			ConstructorInfo best = null;
			foreach (ConstructorInfo c in t.GetConstructors())
				if (best == null || c.GetParameters().Length < best.GetParameters().Length)
					best = c;
			object[] args = Array.ConvertAll(best.GetParameters(), p => p.ParameterType == typeof(int) ? 1 : p.ParameterType == typeof(string) ? string.Empty
				: p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : (object)null);
			object blank = best.Invoke(args);
			if (blank is UnityEngine.Object o)
				o.name = o is Texture ? name : "placeholder";
			return blank;
		}
	}
}
