// Stand-in for Unity's Input (touches, mouse, keys), fed by the host between frames through EngineLoop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}

	public struct Touch
	{
		internal int m_FingerId; internal Vector2 m_Position, m_DeltaPosition; internal TouchPhase m_Phase; internal int m_TapCount; internal float m_DeltaTime;
		public int fingerId { get { return m_FingerId; } }
		public Vector2 position { get { return m_Position; } }
		public Vector2 deltaPosition { get { return m_DeltaPosition; } }
		public float deltaTime { get { return m_DeltaTime; } }
		public TouchPhase phase { get { return m_Phase; } }
		public int tapCount { get { return m_TapCount; } }
	}

	public static class Input
	{
		internal static readonly List<Touch> s_Touches = new List<Touch>();
		internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
		internal static Vector3 s_Mouse;

		public static Touch[] touches { get { return s_Touches.ToArray(); } }
		public static int touchCount { get { return s_Touches.Count; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get { return s_Mouse; } }
		/// <summary>
		/// Always zero here, whereas Unity reports the device's accelerometer.
		/// </summary>
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static bool anyKey { get { return s_Held.Count > 0; } }
		public static bool anyKeyDown { get { return s_Down.Count > 0; } }
		/// <summary>
		/// Always empty here, whereas Unity returns the characters typed during the frame.
		/// </summary>
		public static string inputString { get { return ""; } }
		public static bool GetMouseButton(int button) { return s_Held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return s_Down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return s_Up.Contains(KeyCode.Mouse0 + button); }
		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
		/// <summary>
		/// Every axis and button name gives 0 or false here, whereas Unity reads the named entry
		/// from the Input Manager and throws for a name that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }

		internal static void EndFrame()
		{
			s_Down.Clear(); s_Up.Clear();
			s_Touches.RemoveAll(t => t.m_Phase == TouchPhase.Ended || t.m_Phase == TouchPhase.Canceled);
			for (int i = 0; i < s_Touches.Count; i++) { Touch t = s_Touches[i]; t.m_Phase = TouchPhase.Stationary; t.m_DeltaPosition = Vector2.zero; s_Touches[i] = t; }
		}
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	// The on-screen keyboard: none on this device; the host's "type" command fills inputs instead.
	public sealed class TouchScreenKeyboard
	{
		public string text { get; set; } = "";
		public bool active { get; set; }
		/// <summary>
		/// Both are always true here, so a keyboard counts as closed and cancelled at once.
		/// </summary>
		public bool done { get { return true; } }
		public bool wasCanceled { get { return true; } }
		public static bool hideInput { get; set; }
		public static bool visible { get { return false; } }
		public static bool isSupported { get { return false; } }
		public static TouchScreenKeyboard Open(string text) { return new TouchScreenKeyboard { text = text ?? "" }; }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return Open(text); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection) { return Open(text); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline) { return Open(text); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure) { return Open(text); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder) { return Open(text); }
	}
}
