// Stand-in for the Unity engine (UnityEngine 4.x), not Unity: Time. Every frame lasts 1/30 s.
namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;

		// The frame time (1/30 s) scaled by timeScale.
		public static float deltaTime { get { return Engine.frameTime * scale; } }

		public static float timeScale { get { return scale; } set { scale = value < 0 ? 0 : value; } }

		// Unscaled: the frames run so far times 1/30 s.
		public static float realtimeSinceStartup { get { return Engine.frameCount * Engine.frameTime; } }

		internal static void Reset() { scale = 1f; }
	}
}
