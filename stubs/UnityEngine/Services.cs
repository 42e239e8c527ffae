// Stand-in of the Unity engine (UnityEngine): time, screen, input, application, player prefs, resources and the log.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		private static float frameDelta, m_Time, m_FixedTime;
		internal static bool inFixedStep;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float time { get { return inFixedStep ? m_FixedTime : m_Time; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta * timeScale; } }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Reset()
		{
			frameDelta = m_Time = m_FixedTime = 0; timeScale = 1; fixedDeltaTime = 0.02f; inFixedStep = false;
		}
		internal static void BeginFrame(float dt)
		{
			frameDelta = dt;
			frameCount++;
			realtimeSinceStartup += dt;
			m_Time += dt * timeScale;
		}
		internal static void FixedStep() { m_FixedTime += fixedDeltaTime; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768 here, unlike Unity, where these give the real window size.
		/// </summary>
		public static int width = 1024;
		public static int height = 768;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

	public static class Input
	{
		private static Vector3 mouse;
		private static bool held, wasHeld, down, up;
		private static Touch[] m_Touches = new Touch[0];
		private static Dictionary<KeyCode, bool> keys = new Dictionary<KeyCode, bool>();
		private static HashSet<KeyCode> keysBefore = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		private static Dictionary<string, float> axes = new Dictionary<string, float>();
		private static HashSet<string> buttons = new HashSet<string>(), buttonsBefore = new HashSet<string>(), buttonsDown = new HashSet<string>();

		// Host side: what the player does, read by the game from the next frame on.
		public static void SetMouse(Vector3 position, bool pressed) { mouse = position; held = pressed; }
		public static void SetTouches(params Touch[] touches) { m_Touches = touches; }
		public static void SetKey(KeyCode key, bool pressed) { keys[key] = pressed; }
		public static void SetAxis(string axis, float value) { axes[axis] = value; }
		public static void SetButton(string button, bool pressed) { if (pressed) buttons.Add(button); else buttons.Remove(button); }

		internal static void Reset()
		{
			mouse = Vector3.zero; held = wasHeld = down = up = false; m_Touches = new Touch[0];
			keys.Clear(); keysBefore.Clear(); keysDown.Clear(); axes.Clear(); buttons.Clear(); buttonsBefore.Clear(); buttonsDown.Clear();
		}
		internal static void BeginFrame()
		{
			down = held && !wasHeld;
			up = !held && wasHeld;
			wasHeld = held;
			keysDown.Clear();
			foreach (KeyValuePair<KeyCode, bool> k in keys) if (k.Value && !keysBefore.Contains(k.Key)) keysDown.Add(k.Key);
			keysBefore.Clear();
			foreach (KeyValuePair<KeyCode, bool> k in keys) if (k.Value) keysBefore.Add(k.Key);
			buttonsDown = new HashSet<string>(buttons);
			buttonsDown.ExceptWith(buttonsBefore);
			buttonsBefore = new HashSet<string>(buttons);
		}

		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only button 0 is ever reported as pressed in this stub, unlike Unity, which also reports
		/// the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static int touchCount { get { return m_Touches.Length; } }
		public static Touch[] touches { get { return (Touch[])m_Touches.Clone(); } }
		public static Touch GetTouch(int index) { return m_Touches[index]; }
		public static bool GetKey(KeyCode key) { bool v; return keys.TryGetValue(key, out v) && v; }
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }
		public static bool anyKeyDown { get { return keysDown.Count > 0 || buttonsDown.Count > 0 || down; } }
	}

	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown, Hungarian = Hugarian }

	public static class Application
	{
		public static string loadedLevelName = "";
		public static int loadedLevel = -1;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string lastURL;

		internal static void Reset() { loadedLevelName = ""; loadedLevel = -1; systemLanguage = SystemLanguage.English; lastURL = null; }
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }
		public static bool CanStreamedLevelBeLoaded(string levelName) { return Engine.CanLoad(levelName); }
		public static bool CanStreamedLevelBeLoaded(int levelIndex) { return Engine.CanLoad(levelIndex); }
		/// <summary>
		/// The URL is only stored in lastURL here, whereas Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { lastURL = url; }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory for the process, unlike Unity, which saves player prefs
		/// between runs.
		/// </summary>
		private static Dictionary<string, object> values = new Dictionary<string, object>();

		public static void SetInt(string key, int value) { values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		private static readonly string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Engine.LoadAsset(path, systemTypeInstance);
			if (o != null || Engine.IsRegistered(path)) return o;
			string file = Path.Combine(folder, path + ".txt");
			if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			// For other types a missing asset yields a blank instance named after the path, unlike
			// Unity, which returns null when nothing is found.
			if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(TextAsset)) return null;
			Type type = systemTypeInstance == typeof(Texture) ? typeof(Texture2D) : systemTypeInstance;
			Object blank = (Object)Activator.CreateInstance(type, true);
			blank.name = Path.GetFileName(path);
			return blank;
		}
		public static void UnloadAsset(Object assetToUnload) { }
		public static void UnloadUnusedAssets() { }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Engine.errors++; Console.Error.WriteLine("Error: " + message); }
		/// <summary>
		/// Draws nothing here, unlike Unity, which shows the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
	}
}
