// Stand-in for the Unity 4 engine: time, application and scenes, resources, saved prefs, logging,
// input, screen and GUI buttons, as src/ uses them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeScale = 1f;
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float frame)
		{
			frameCount++;
			deltaTime = frame * timeScale;
			time += deltaTime;
			realtimeSinceStartup += frame;
		}

		internal static void Reset() { time = 0f; deltaTime = 0f; timeScale = 1f; realtimeSinceStartup = 0f; }
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public static class Application
	{
		public static int targetFrameRate = 60;
		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>The scene loads at the end of the frame, when the builder that the Player registers makes it.</summary>
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name); }
		public static void Quit() { Debug.Log("Application.Quit"); Engine.QuitRequested = true; }
	}

	public sealed class HideInInspector : Attribute { }
	public sealed class SerializeField : Attribute { }

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".xml", ".txt", ".json", ".bytes" };
		static readonly string[] audioExtensions = { ".wav", ".ogg", ".mp3" };

		/// <summary>Folder that Load reads from: Resources/ beside the build output.</summary>
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>Text files give a TextAsset, audio files an AudioClip, and a path with no file an empty placeholder GameObject (a blank prefab).</summary>
		public static Object Load(string path)
		{
			if (cache.TryGetValue(path, out Object found) && found != null) return found;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Object result = null;
			foreach (string ext in textExtensions)
			{
				string file = Path.Combine(Root, path + ext);
				if (File.Exists(file))
				{
					byte[] data = File.ReadAllBytes(file);
					result = new TextAsset { name = name, bytes = data, text = File.ReadAllText(file) };
					break;
				}
			}
			if (result == null)
				foreach (string ext in audioExtensions)
					if (File.Exists(Path.Combine(Root, path + ext))) { result = new AudioClip { name = name }; break; }
			if (result == null) result = GameObject.CreateAsset(name);
			cache[path] = result;
			return result;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}

	/// <summary>Kept in memory; the Player loads it from and saves it to a file (FilePath), so a save lasts between runs.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static string FilePath;

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value ?? ""; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }

		public static void Save()
		{
			if (string.IsNullOrEmpty(FilePath)) return;
			var lines = values.Select(p => (p.Value is int ? "i" : "s") + "\t" + Escape(p.Key) + "\t" + Escape(Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
			File.WriteAllLines(FilePath, lines);
		}

		public static void Load(string file)
		{
			FilePath = file;
			values.Clear();
			if (!File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] f = line.Split('\t');
				if (f.Length != 3) continue;
				string key = Unescape(f[1]), v = Unescape(f[2]);
				if (f[0] == "i") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
				else values[key] = v;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }
	}

	public static class Debug
	{
		/// <summary>Every line logged, for the Player and the tests.</summary>
		public static event Action<string> Logged;

		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Write("Error: " + message); }

		static void Write(string line)
		{
			Console.WriteLine(line);
			Logged?.Invoke(line);
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>Keys and touches are fed in by the Player or a test and last one frame (a touch stays until released).</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly List<Touch> touches = new List<Touch>();
		public static bool multiTouchEnabled = true;

		public static void PressKey(KeyCode key) { down.Add(key); }
		public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			touches.RemoveAll(t => t.fingerId == fingerId);
			touches.Add(new Touch { fingerId = fingerId, position = position, phase = phase });
		}
		public static void ReleaseTouch(int fingerId) { touches.RemoveAll(t => t.fingerId == fingerId); }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static Vector3 mousePosition { get { return touches.Count > 0 ? (Vector3)touches[0].position : Vector3.zero; } }

		internal static void EndFrame() { down.Clear(); }
		internal static void Reset() { down.Clear(); touches.Clear(); }
	}

	public static class Screen
	{
		public static int width = 1136;
		public static int height = 640;
	}

	/// <summary>Immediate-mode GUI: Button returns true in the OnGUI call after the Player or a test clicks the button with that text.</summary>
	public static class GUI
	{
		static readonly HashSet<string> clicked = new HashSet<string>();
		static readonly HashSet<string> shown = new HashSet<string>();
		/// <summary>The texts of the buttons drawn in the last frame.</summary>
		public static readonly HashSet<string> Drawn = new HashSet<string>();

		public static void Click(string text) { clicked.Add(text); }

		public static bool Button(Rect rect, string text)
		{
			shown.Add(text);
			return clicked.Remove(text);
		}

		internal static void EndFrame()
		{
			Drawn.Clear();
			Drawn.UnionWith(shown);
			shown.Clear();
		}

		internal static void Reset() { clicked.Clear(); shown.Clear(); Drawn.Clear(); }
	}
}
