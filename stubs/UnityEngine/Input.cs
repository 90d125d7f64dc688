// Stand-in for the Unity engine (UnityEngine 4.x), not Unity: Input holds what the host fed for the
// current frame (one pointer that is both mouse button 0 and touch 0; keys pressed this frame).
// Screen pixels, origin bottom left.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27, Space = 32 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		internal int finger;
		internal Vector2 pos;
		internal TouchPhase ph;

		public int fingerId { get { return finger; } }
		public Vector2 position { get { return pos; } }
		public TouchPhase phase { get { return ph; } }
	}

	public static class Input
	{
		// Fed by the host (Player.SetPointer / PressKey).
		internal static Vector2 feedPos;
		internal static bool feedPressed;
		internal static readonly List<KeyCode> feedKeys = new List<KeyCode>();

		// This frame's state, derived from the feed and the previous frame.
		static Vector2 pos, prevPos;
		static bool pressed, prevPressed;
		static readonly List<KeyCode> keysDown = new List<KeyCode>();

		internal static void BeginFrame()
		{
			pos = feedPos;
			pressed = feedPressed;
			keysDown.Clear();
			lock (feedKeys) { keysDown.AddRange(feedKeys); feedKeys.Clear(); }
		}

		internal static void EndFrame()
		{
			prevPos = pos;
			prevPressed = pressed;
			keysDown.Clear();
		}

		internal static void Reset()
		{
			feedPos = pos = prevPos = Vector2.zero;
			feedPressed = pressed = prevPressed = false;
			lock (feedKeys) feedKeys.Clear();
			keysDown.Clear();
		}

		public static Vector3 mousePosition { get { return new Vector3(pos.x, pos.y, 0); } }

		public static bool GetMouseButton(int button) { return button == 0 && pressed; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && pressed && !prevPressed; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !pressed && prevPressed; }

		// One touch while pressed and on the frame of release.
		public static int touchCount { get { return pressed || prevPressed ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
			TouchPhase phase;
			if (!pressed) phase = TouchPhase.Ended;
			else if (!prevPressed) phase = TouchPhase.Began;
			else phase = pos == prevPos ? TouchPhase.Stationary : TouchPhase.Moved;
			return new Touch { finger = 0, pos = pos, ph = phase };
		}

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	}
}
