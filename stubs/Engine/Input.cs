// Stand-in of the Unity engine: Input with no device; a caller may press keys and the mouse.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Tab = 9, Escape = 27, Space = 32 }

	public static class Input
	{
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
		static int pressFrame = -1;

		public static Vector3 mousePosition;
		public static int touchCount { get { return 0; } }

		public static bool GetKeyDown(KeyCode key) { return Fresh() && keysDown.Contains(key); }
		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return Fresh() && buttonsDown[button]; }
		public static bool GetMouseButtonUp(int button) { return Fresh() && buttonsUp[button]; }

		// A key press lasts for the next frame only.
		public static void SetKeyDown(KeyCode key)
		{
			Arm();
			keysDown.Add(key);
		}

		// Presses (true) or releases (false) a mouse button at a screen position; the Down/Up event lasts one frame.
		public static void SetMouseButton(int button, bool pressed, Vector3 position)
		{
			Arm();
			mousePosition = position;
			if (buttons[button] != pressed) (pressed ? buttonsDown : buttonsUp)[button] = true;
			buttons[button] = pressed;
		}

		static void Arm()
		{
			if (pressFrame == Time.frameCount + 1) return;
			keysDown.Clear();
			for (int i = 0; i < 3; i++) buttonsDown[i] = buttonsUp[i] = false;
			pressFrame = Time.frameCount + 1;
		}

		static bool Fresh() { return pressFrame == Time.frameCount || pressFrame == Time.frameCount + 1; }

		internal static void Reset()
		{
			keysDown.Clear();
			for (int i = 0; i < 3; i++) buttons[i] = buttonsDown[i] = buttonsUp[i] = false;
			mousePosition = Vector3.zero;
			pressFrame = -1;
		}
	}
}
