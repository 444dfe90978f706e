// Stand-in for Unity (UnityEngine): input, set by the host (Host.SetMouse, Host.PressKey, Host.SetTouches) before a frame.
using System.Collections.Generic;

namespace UnityEngine {
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None, Escape, Space, Return }

	public struct Touch {
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input {
		internal static bool held, was, next;
		internal static HashSet<KeyCode> keys = new(), nextKeys = new();
		public static Vector3 mousePosition { get; internal set; }
		public static Touch[] touches { get; internal set; } = new Touch[0];
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
		/// <summary>
		/// Only button 0 is read in this stub, so any other button gives false, unlike Unity, which
		/// also tracks the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonDown(int button) => button == 0 && held && !was;
		public static bool GetMouseButtonUp(int button) => button == 0 && !held && was;
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		internal static void NextFrame() { was = held; held = next; keys = nextKeys; nextKeys = new(); }
		internal static void Clear() { held = was = next = false; keys = new(); nextKeys = new(); touches = new Touch[0]; mousePosition = Vector3.zero; }
	}
}
