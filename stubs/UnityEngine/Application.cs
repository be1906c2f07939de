// Stand-in for the Unity engine's Application, Screen, Input, Time, Resources, Debug, their enums and the script attributes (plain, for building and running without Unity).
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

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9
	}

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
			File.WriteAllBytes(Path.Combine(persistentDataPath, path), Texture2D.BlankPng(1, 1));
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

		static string Name(KeyCode k)
		{
			string s = k.ToString();
			if (s.EndsWith("Arrow")) s = s.Substring(0, s.Length - 5);
			if (s.StartsWith("Alpha")) s = s.Substring(5);
			return s.ToLowerInvariant();
		}

		// A press is down and up within its frame.
		public static bool GetKeyDown(string name) { return keys.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyUp(string name) { return GetKeyDown(name); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(Name(key)); }
		public static bool GetKeyUp(KeyCode key) { return GetKeyDown(key); }
		public static bool GetMouseButtonDown(int button) { return buttons.Contains(button); }
	}

	/// Game time: Engine.Step advances 1/60 s (times timeScale).
	public static class Time
	{
		public static float time { get { return (float)Engine.time; } }
		public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
		public static float timeScale { get; set; } = 1f;
	}

	public class TextAsset : Object
	{
		public TextAsset() : this("") { }
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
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
		public static void Log(object message) { Engine.Log(Text(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Engine.Log("Warning: " + Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Engine.Log("Error: " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }

	/// AddComponent adds the required components first, as Unity.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}
}
