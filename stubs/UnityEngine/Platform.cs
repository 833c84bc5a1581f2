// Part of the plain stand-in for the Unity engine (not the real engine): time, input, screen, application, debug, prefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		internal static float dt, unscaledDt, t, realT, fixedT;
		internal static int frames;
		internal static bool inFixed;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		public static float deltaTime => inFixed ? fixedDeltaTime : dt;
		public static float unscaledDeltaTime => unscaledDt;
		public static float time => inFixed ? fixedT : t;
		public static float realtimeSinceStartup => realT;
		public static int frameCount => frames;
		internal static void Reset()
		{
			dt = unscaledDt = t = realT = fixedT = 0; frames = 0; inFixed = false;
			fixedDeltaTime = 0.02f; timeScale = 1;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Joystick1Button0 = 350, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4, Joystick1Button5, Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9,
		Joystick1Button10, Joystick1Button11, Joystick1Button12, Joystick1Button13, Joystick1Button14, Joystick1Button15, Joystick1Button16, Joystick1Button17, Joystick1Button18, Joystick1Button19,
	}

	public struct Touch
	{
		public Vector2 position;
		public int fingerId;
	}

	public static class Input
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), pressNext = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> current = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static string[] joysticks = new string[0];

		internal static void NextFrame()
		{
			var now = new HashSet<KeyCode>(held);
			now.UnionWith(pressNext);
			down = new HashSet<KeyCode>(now); down.ExceptWith(current);
			foreach (var k in pressNext) down.Add(k);
			up = new HashSet<KeyCode>(current); up.ExceptWith(now);
			current = now;
			pressNext.Clear();
		}
		internal static void Reset()
		{
			held.Clear(); pressNext.Clear(); current.Clear(); down.Clear(); up.Clear(); joysticks = new string[0];
		}

		public static bool GetKey(KeyCode key) => current.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		/// <summary>
		/// Keys give -1, 0 or 1 at once, and an unknown axis name gives 0. Unity smooths keyboard
		/// axes over several frames and throws ArgumentException for an axis that is not set up in
		/// its input settings.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float v = 0;
			if (axisName == "Horizontal")
			{
				if (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D)) v += 1;
				if (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A)) v -= 1;
			}
			else if (axisName == "Vertical")
			{
				if (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W)) v += 1;
				if (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S)) v -= 1;
			}
			return v;
		}
		public static string[] GetJoystickNames() => (string[])joysticks.Clone();
		/// <summary>
		/// No touch is ever reported, and GetTouch returns an empty Touch for any index. Unity
		/// throws for an index outside the current touches.
		/// </summary>
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => default;
		public static Vector3 acceleration => Vector3.zero;
		public static bool anyKey => current.Count > 0;
		public static Vector3 mousePosition => Vector3.zero;
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width = 1024, height = 768;
		public static bool fullScreen;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static Resolution[] resolutions => new[] { R(800, 600), R(1024, 768), R(1280, 720), R(1920, 1080) };
		static Resolution R(int w, int h) => new Resolution { width = w, height = h };
		/// <summary>
		/// Width, height and fullScreen change at once, and a log line is written. Unity applies a
		/// resolution change only after the current frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width; Screen.height = height; fullScreen = fullscreen;
			Debug.Log($"Screen.SetResolution({width}, {height}, {(fullscreen ? "true" : "false")})");
		}
		internal static void Reset() { width = 1024; height = 768; fullScreen = false; sleepTimeout = SleepTimeout.SystemSetting; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static int targetFrameRate = -1;
		internal static int level;
		internal static string levelName = "";
		public static int loadedLevel => level;
		public static string loadedLevelName => levelName;
		public static bool isEditor => false;
		public static NetworkReachability internetReachability => Engine.Reachability;
		public static void LoadLevel(int index) => Engine.RequestLoad(index);
		public static void LoadLevel(string name) => Engine.RequestLoad(Engine.SceneIndex(name));
		public static void Quit() => Engine.Quit();
	}

	public static class SystemInfo
	{
		public static string graphicsDeviceName => "Stand-in";
	}

	public class Shader : Object
	{
		/// <summary>
		/// Does nothing in this stub, whereas Unity fully loads all shaders here.
		/// </summary>
		public static void WarmupAllShaders() { }
	}

	public static class GUILayout
	{
		internal static readonly List<string> drawn = new List<string>();
		internal static string pressed;
		/// <summary>
		/// Records each label and returns true only for the label held in pressed, once, and then
		/// clears it. Unity draws the button and returns true when the user clicks it.
		/// </summary>
		public static bool Button(string text)
		{
			drawn.Add(text);
			if (text != pressed) return false;
			pressed = null;
			return true;
		}
	}

	public static class Debug
	{
		static void Write(string line)
		{
			Console.WriteLine(line);
			Engine.Log.Add(line);
		}
		static string Text(object m) => m == null ? "Null" : m.ToString();
		public static void Log(object message) => Write(Text(message));
		public static void LogWarning(object message) => Write("Warning: " + Text(message));
		public static void LogError(object message) => Write("Error: " + Text(message));
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static Dictionary<string, object> P { get { if (prefs == null) Load(); return prefs; } }
		internal static void Reset() => prefs = null;

		internal static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");

		static void Load()
		{
			prefs = new Dictionary<string, object>();
			var path = FilePath;
			if (string.IsNullOrEmpty(path) || !File.Exists(path)) return;
			try
			{
				using var doc = JsonDocument.Parse(File.ReadAllText(path));
				foreach (var p in doc.RootElement.EnumerateObject())
				{
					var t = p.Value.GetProperty("t").GetString();
					var v = p.Value.GetProperty("v");
					if (t == "i") prefs[p.Name] = v.GetInt32();
					else if (t == "f") prefs[p.Name] = v.GetSingle();
					else prefs[p.Name] = v.GetString() ?? "";
				}
			}
			catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message); }
		}

		internal static void WriteFile()
		{
			var path = FilePath;
			if (string.IsNullOrEmpty(path)) return;
			using var ms = new MemoryStream();
			using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
			{
				w.WriteStartObject();
				foreach (var kv in P)
				{
					w.WriteStartObject(kv.Key);
					switch (kv.Value)
					{
						case int i: w.WriteString("t", "i"); w.WriteNumber("v", i); break;
						case float f: w.WriteString("t", "f"); w.WriteNumber("v", f); break;
						default: w.WriteString("t", "s"); w.WriteString("v", (string)kv.Value); break;
					}
					w.WriteEndObject();
				}
				w.WriteEndObject();
			}
			var dir = Path.GetDirectoryName(Path.GetFullPath(path));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllBytes(path, ms.ToArray());
		}

		public static void SetInt(string key, int value) => P[key] = value;
		public static void SetFloat(string key, float value) => P[key] = value;
		public static void SetString(string key, string value) => P[key] = value ?? "";
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => P.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0);
		public static float GetFloat(string key, float defaultValue) => P.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => P.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => P.ContainsKey(key);
		public static void DeleteKey(string key) => P.Remove(key);
		public static void DeleteAll() => P.Clear();
		public static void Save() => WriteFile();
	}
}
