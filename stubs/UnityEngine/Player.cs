// Stand-in for the Unity engine (UnityEngine 4.x), not Unity. Player is NOT a Unity API: it is the host's side
// of the stand-in (platform, screen, paths, scenes, prefabs, input, running frames), used by the start program
// (run/) and the tests, never by game code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Player
	{
		static string data, persistent;
		static Camera camera;

		// ---- device ----

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static SystemLanguage language { get; set; } = SystemLanguage.English;

		public static void SetScreen(int width, int height) { Screen.w = width; Screen.h = height; }

		// Application.dataPath; by default the repository's 001_Assets folder.
		public static string dataPath
		{
			get { return data ?? (data = Application.DefaultDataPath()); }
			set { data = value; }
		}

		// Application.persistentDataPath (PlayerPrefs live here); by default a folder under the system temp folder.
		public static string persistentDataPath
		{
			get
			{
				if (persistent == null) persistent = Path.Combine(Path.GetTempPath(), "GreenJelly", "persistent");
				Directory.CreateDirectory(persistent);
				return persistent;
			}
			set { persistent = value; PlayerPrefs.Unload(); }
		}

		// ---- scenes and prefabs ----

		// build creates the scene's objects; their Awakes run after it returns, in creation order.
		public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }

		// Loads at once (Application.LoadLevel waits for the end of the frame).
		public static void LoadScene(string name) { Engine.LoadLevelNow(name); }

		// The scene loaded last (null before any).
		public static string loadedScene { get { return Engine.loadedLevel; } }

		// Resources.Load(resourcePath) gives a template built once with build; Object.Instantiate(template) runs
		// build again on a fresh live GameObject (named "<name>(Clone)"), then the Awakes, and returns it.
		public static void RegisterPrefab(string resourcePath, Action<GameObject> build) { Engine.prefabBuilds[resourcePath] = build; }

		// ---- input ----

		// Where the pointer (mouse button 0 / touch 0) is and whether it is pressed; kept until changed.
		public static void SetPointer(Vector2 screenPos, bool pressed) { Input.feedPos = screenPos; Input.feedPressed = pressed; }

		// Down for the next frame only.
		public static void PressKey(KeyCode key) { lock (Input.feedKeys) Input.feedKeys.Add(key); }

		// What a native plug-in's UnityPlayer.UnitySendMessage does: the message is delivered at the start of
		// the next frame to the MonoBehaviours of the named GameObject (from any thread).
		public static void UnitySendMessage(string objectName, string methodName, string message)
		{
			Engine.QueueNativeMessage(objectName, methodName, message ?? "");
		}

		// ---- running ----

		// One frame: Start (new components), FixedUpdate, physics, Update, coroutines, end-of-frame coroutines,
		// Destroy, then a level asked for by Application.LoadLevel.
		public static void Frame() { Engine.Frame(); }

		public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

		public static int frameCount { get { return Engine.frameCount; } }

		// Makes Random.value repeatable.
		public static void SeedRandom(int seed) { Random.rng = new System.Random(seed); }

		// ---- what the game did ----

		public static bool quitRequested { get; set; }
		public static List<string> openedUrls { get; } = new List<string>();
		public static List<KeyValuePair<string, double>> socialReports { get; } = new List<KeyValuePair<string, double>>();

		// Where Debug.Log writes.
		public static TextWriter log { get; set; } = Console.Out;

		// The live (non-prefab, not destroyed) objects in creation order.
		public static IEnumerable<GameObject> LiveObjects() { return Engine.liveObjects.Where(g => !g.destroyed).ToList(); }

		// The camera for WorldToScreen: the one set, else the first live Camera.
		public static Camera mainCamera
		{
			get
			{
				if (camera) return camera;
				foreach (Component c in Engine.liveComponents)
					if (c is Camera && !c.destroyed) return (Camera)c;
				return null;
			}
			set { camera = value; }
		}

		// Orthographic projection through mainCamera; with no camera the world x, y are returned as they are.
		public static Vector2 WorldToScreen(Vector3 world)
		{
			Camera cam = mainCamera;
			if (cam == null) return new Vector2(world.x, world.y);
			Vector3 c = cam.transform.position;
			float w = Screen.width, h = Screen.height, size = cam.orthographicSize;
			return new Vector2((world.x - c.x) / (size * w / h) * w / 2 + w / 2, (world.y - c.y) / size * h / 2 + h / 2);
		}

		// Back to a fresh start in the same process: every live object goes at once (DontDestroyOnLoad ones
		// too); input, time, the records above and the social user are cleared; PlayerPrefs are read again from
		// their file on next use. Registered scenes and prefabs, platform, screen size, paths and log stay.
		public static void Reset()
		{
			Engine.Reset();
			Input.Reset();
			Time.Reset();
			Screen.Reset();
			Physics.gravity = Physics.defaultGravity;
			Resources.Reset();
			PlayerPrefs.Unload();
			Social.Reset();
			camera = null;
			quitRequested = false;
			openedUrls.Clear();
			socialReports.Clear();
		}
	}
}
