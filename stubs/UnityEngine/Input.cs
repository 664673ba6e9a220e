// Stand-in for the Unity engine: Input. Written from the game's callers; the mouse and keys the host feeds in
// (EngineHost.SetMouse / PressKey), seen from the next frame on.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		// Fed by the host.
		static Vector3 sNextMouse;
		static bool sNextPressed;
		static HashSet<KeyCode> sNextKeys = new HashSet<KeyCode>();

		// Seen during the current frame.
		static Vector3 sMouse;
		static bool sPressed, sDown, sUp;
		static HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return sMouse; } }

		// Only button 0 (the touch) is fed.
		public static bool GetMouseButton(int button) { return button == 0 && sPressed; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && sDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && sUp; }

		public static bool GetKeyDown(KeyCode key) { return sKeysDown.Contains(key); }

		internal static void SetMouse(Vector3 position, bool pressed)
		{
			sNextMouse = position;
			sNextPressed = pressed;
		}
		internal static void PressKey(KeyCode key) { sNextKeys.Add(key); }

		// At the start of a frame: takes what the host fed in.
		internal static void BeginFrame()
		{
			sMouse = sNextMouse;
			sDown = sNextPressed && !sPressed;
			sUp = !sNextPressed && sPressed;
			sPressed = sNextPressed;
			HashSet<KeyCode> seen = sKeysDown;
			sKeysDown = sNextKeys;
			sNextKeys = seen;
			sNextKeys.Clear();
		}

		internal static void Reset()
		{
			sNextMouse = sMouse = Vector3.zero;
			sNextPressed = sPressed = sDown = sUp = false;
			sNextKeys.Clear();
			sKeysDown.Clear();
		}
	}
}
