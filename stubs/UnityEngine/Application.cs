// Stand-in for the Unity engine's Application, Screen, Input, Time, Resources, Debug and their enums (plain, for building and running without Unity).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum KeyCode { Escape }

	public static class Application
	{
		static string dataPath;

		/// The save folder: "./save" by default, made absolute and created.
		public static string persistentDataPath
		{
			get { if (dataPath == null) persistentDataPath = "save"; return dataPath; }
			set { dataPath = Path.GetFullPath(value); Directory.CreateDirectory(dataPath); }
		}

		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url) { Engine.Log("OpenURL: " + url); }

		/// The game ends: no frame runs after this one, and the start program exits.
		public static void Quit() { Engine.HasQuit = true; }

		/// Writes a blank PNG; a relative path is under persistentDataPath, as on phones.
		public static void CaptureScreenshot(string path)
		{
			File.WriteAllBytes(Path.Combine(persistentDataPath, path), Png.Blank(1, 1));
		}
	}

	public static class Screen
	{
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	/// The start program and tests press keys/buttons with PressKey/PressMouseButton: they answer during the next frame only.
	public static class Input
	{
		static readonly HashSet<string> pendingKeys = new HashSet<string>(), keys = new HashSet<string>();
		static readonly HashSet<int> pendingButtons = new HashSet<int>(), buttons = new HashSet<int>();

		public static Vector3 mousePosition { get; set; }

		public static void PressKey(string key) { pendingKeys.Add(key.ToLowerInvariant()); }
		public static void PressMouseButton(int button) { pendingButtons.Add(button); }

		internal static void BeginFrame()
		{
			keys.UnionWith(pendingKeys); pendingKeys.Clear();
			buttons.UnionWith(pendingButtons); pendingButtons.Clear();
		}

		internal static void EndFrame() { keys.Clear(); buttons.Clear(); }

		internal static void Clear() { EndFrame(); pendingKeys.Clear(); pendingButtons.Clear(); mousePosition = Vector3.zero; }

		// A press is down and up within its frame.
		public static bool GetKeyDown(string name) { return keys.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyUp(KeyCode key) { return GetKeyDown(key.ToString()); }
		public static bool GetMouseButtonDown(int button) { return buttons.Contains(button); }
	}

	/// Game time: Engine.Step advances 1/60 s (times timeScale).
	public static class Time
	{
		public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
		public static float timeScale { get; set; } = 1f;
	}

	public class TextAsset : Object
	{
		public TextAsset() : this("") { }
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	/// Loads "<program folder>/Resources/<name>.txt" as a TextAsset.
	public static class Resources
	{
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}

	public static class Debug
	{
		public static void LogWarning(object message) { Engine.Log("Warning: " + Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Engine.Log("Error: " + Text(message)); }
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}
}
