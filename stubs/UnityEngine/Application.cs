// Stand-in for Unity's Application, Screen, Time and Debug.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// OpenURL and Quit only record the URL or a flag, not opening a page or quitting as Unity
	/// does. Screen is a fixed 1280x720. Debug output goes to the console and EngineLoop.log.
	/// </summary>
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, Unknown = 42
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Application
	{
		public static string loadedLevelName = string.Empty;
		public static int targetFrameRate = -1;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string openedURL;
		public static bool quitRequested;
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HexHeroes");

		public static void LoadLevel(string name) { EngineLoop.pendingLevel = name; EngineLoop.pendingOp = null; }
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			LoadLevel(levelName);
			return EngineLoop.pendingOp = new AsyncOperation();
		}
		public static void OpenURL(string url) { openedURL = url; }
		public static void Quit() { quitRequested = true; }

		internal static void Clear()
		{
			loadedLevelName = string.Empty;
			targetFrameRate = -1;
			openedURL = null;
			quitRequested = false;
			systemLanguage = SystemLanguage.English;
		}
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class Time
	{
		public static float time { get { return EngineLoop.time; } }
		public static float deltaTime { get { return EngineLoop.deltaTime; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message, string.Empty); }
		public static void LogWarning(object message) { Write(message, "Warning: "); }
		public static void LogError(object message) { Write(message, "Error: "); }

		static void Write(object message, string level)
		{
			string s = message == null ? "Null" : message.ToString();
			EngineLoop.log.Add(s);
			Console.WriteLine(level + s);
		}
	}
}
