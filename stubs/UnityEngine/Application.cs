// Stand-in for the Unity engine (UnityEngine 4.x), not Unity: Application, Screen, SystemInfo, Debug,
// Gizmos and StackTraceUtility. The host sets the platform, screen and paths through UnityEngine.Player.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor, OSXPlayer, OSXWebPlayer, WindowsEditor, WindowsWebPlayer, IPhonePlayer, Android,
		WP8Player, MetroPlayerX86, MetroPlayerX64, MetroPlayerARM
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return Player.platform; } }
		public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; } }
		public static bool isWebPlayer { get { return platform == RuntimePlatform.WindowsWebPlayer || platform == RuntimePlatform.OSXWebPlayer; } }
		public static string dataPath { get { return Player.dataPath; } }
		public static string persistentDataPath { get { return Player.persistentDataPath; } }
		public static SystemLanguage systemLanguage { get { return Player.language; } }

		// Carried out at the end of the frame: every object not kept by DontDestroyOnLoad goes, then the scene is built.
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
			Player.openedUrls.Add(url);
		}

		public static void Quit() { Player.quitRequested = true; }

		// The `001_Assets` folder of the repository: the first folder holding GreenJelly.sln, looking up from
		// the current directory, then from the program's own folder.
		internal static string DefaultDataPath()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "GreenJelly.sln")))
						return Path.Combine(d.FullName, "001_Assets");
			return Path.Combine(Directory.GetCurrentDirectory(), "001_Assets");
		}
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		internal static int w = 960, h = 640;

		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static bool fullScreen { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		internal static void Reset()
		{
			fullScreen = true;
			orientation = ScreenOrientation.LandscapeLeft;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public static class SystemInfo
	{
		public static string graphicsDeviceName { get { return "Green Jelly stand-in graphics device"; } }

		// The device's own id: made once and kept in the data folder, in a file of its own apart from PlayerPrefs.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "device_id.txt");
				if (!File.Exists(file))
				{
					Directory.CreateDirectory(Application.persistentDataPath);
					File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				}
				return File.ReadAllText(file);
			}
		}
	}

	// Writes to Player.log, one line per message.
	public static class Debug
	{
		static readonly object gate = new object();

		static void Write(string prefix, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			lock (gate) Player.log.WriteLine(prefix + text);
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	// Never drawn (OnDrawGizmos is not called).
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public static class StackTraceUtility
	{
		public static string ExtractStackTrace() { return Environment.StackTrace; }
	}
}
