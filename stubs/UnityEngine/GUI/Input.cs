// Stand-in for UnityEngine's Input: mouse, keys and typed text that the headless start feeds in, read per frame.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public static class Input
	{
		struct Action
		{
			public int button;
			public KeyCode key;
			public bool down;
			public string text;
			public Vector2 position;
		}

		static readonly List<Action> s_Pending = new List<Action>();
		static readonly bool[] s_Mouse = new bool[3];
		static readonly bool[] s_MouseDown = new bool[3];
		static readonly bool[] s_MouseUp = new bool[3];
		static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		static Vector2 s_Position;
		static Vector2 s_FramePosition;
		static Vector2 s_Delta;
		static readonly Touch[] s_NoTouches = new Touch[0];

		static Dictionary<string, KeyCode> s_KeyNames;

		public static Vector3 mousePosition { get { return new Vector3(s_Position.x, s_Position.y, 0f); } }
		/// <summary>
		/// No touches are ever reported: the count is fixed at 0 and the array is always empty.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return s_NoTouches; } }

		internal static Vector2 guiMousePosition { get { return new Vector2(s_Position.x, Screen.height - s_Position.y); } }

		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_Mouse[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_MouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_MouseUp[button]; }

		public static bool GetKey(KeyCode key) { return IsHeld(key); }
		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key) || MouseEdge(key, s_MouseDown); }
		public static bool GetKey(string name) { return GetKey(KeyByName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyByName(name)); }

		public static bool GetButton(string buttonName)
		{
			// Only this fixed table of button names exists, with their keys hard-wired; unlike
			// Unity, it does not read configured input settings. Any other name throws.
			switch (buttonName)
			{
				case "Fire1": return IsHeld(KeyCode.Mouse0) || IsHeld(KeyCode.LeftControl);
				case "Fire2": return IsHeld(KeyCode.Mouse1) || IsHeld(KeyCode.LeftAlt);
				case "Fire3": return IsHeld(KeyCode.Mouse2) || IsHeld(KeyCode.LeftShift);
				case "Jump": return IsHeld(KeyCode.Space);
				case "Submit": return IsHeld(KeyCode.Return) || IsHeld(KeyCode.KeypadEnter);
				case "Cancel": return IsHeld(KeyCode.Escape);
			}
			throw new ArgumentException("Input Button " + buttonName + " is not setup.");
		}

		public static float GetAxis(string axisName)
		{
			// Only the two mouse axes exist, each being the mouse movement since the previous
			// frame times a fixed 0.1, with no smoothing. Names such as Horizontal throw even
			// though Unity defines them by default.
			switch (axisName)
			{
				case "Mouse X": return s_Delta.x * 0.1f;
				case "Mouse Y": return s_Delta.y * 0.1f;
			}
			throw new ArgumentException("Input Axis " + axisName + " is not setup.");
		}

		public static void SetMousePosition(float x, float y)
		{
			s_Position = new Vector2(x, y);
		}

		public static void SetMouseButton(int button, bool down)
		{
			if (button < 0 || button >= 3)
				throw new ArgumentOutOfRangeException("button");
			s_Pending.Add(new Action { button = button, key = KeyCode.Mouse0 + button, down = down, position = s_Position });
		}

		public static void SetKey(KeyCode key, bool down)
		{
			if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2)
				SetMouseButton(key - KeyCode.Mouse0, down);
			else
				s_Pending.Add(new Action { button = -1, key = key, down = down, position = s_Position });
		}

		public static void TypeText(string text)
		{
			if (!string.IsNullOrEmpty(text))
				s_Pending.Add(new Action { button = -1, text = text, position = s_Position });
		}

		internal static void BeginFrame()
		{
			Array.Clear(s_MouseDown, 0, 3);
			Array.Clear(s_MouseUp, 0, 3);
			s_KeysDown.Clear();
			foreach (Action a in s_Pending)
			{
				if (a.text != null)
				{
					Edit(a.text);
				}
				else if (a.button >= 0)
				{
					if (s_Mouse[a.button] == a.down)
						continue;
					s_Mouse[a.button] = a.down;
					if (a.down) s_MouseDown[a.button] = true;
					else s_MouseUp[a.button] = true;
					Event.Enqueue(a.down ? EventType.MouseDown : EventType.MouseUp, a.button, new Vector2(a.position.x, Screen.height - a.position.y));
				}
				else if (a.down)
				{
					if (!s_Keys.Add(a.key))
						continue;
					s_KeysDown.Add(a.key);
					Event.Enqueue(EventType.KeyDown, 0, new Vector2(a.position.x, Screen.height - a.position.y));
					PressKey(a.key);
				}
				else
					s_Keys.Remove(a.key);
			}
			s_Pending.Clear();
			s_Delta = s_Position - s_FramePosition;
			s_FramePosition = s_Position;
		}

		static void PressKey(KeyCode key)
		{
			TouchScreenKeyboard keyboard = TouchScreenKeyboard.current;
			if (key == KeyCode.Backspace)
				Edit("\b");
			else if (keyboard != null && (key == KeyCode.Return || key == KeyCode.KeypadEnter))
				keyboard.Finish(false);
			else if (keyboard != null && key == KeyCode.Escape)
				keyboard.Finish(true);
		}

		static void Edit(string text)
		{
			if (TouchScreenKeyboard.current != null)
				TouchScreenKeyboard.current.Type(text);
			else
				GUIRecorder.pendingEdits.Append(text);
		}

		static bool IsHeld(KeyCode key)
		{
			if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2)
				return s_Mouse[key - KeyCode.Mouse0];
			return s_Keys.Contains(key);
		}

		static bool MouseEdge(KeyCode key, bool[] edges)
		{
			return key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 && edges[key - KeyCode.Mouse0];
		}

		static KeyCode KeyByName(string name)
		{
			if (s_KeyNames == null)
			{
				Dictionary<string, KeyCode> names = new Dictionary<string, KeyCode>();
				for (KeyCode k = KeyCode.A; k <= KeyCode.Z; k++)
					names[((char)k).ToString()] = k;
				for (KeyCode k = KeyCode.Alpha0; k <= KeyCode.Alpha9; k++)
					names[((char)k).ToString()] = k;
				names["backspace"] = KeyCode.Backspace;
				names["tab"] = KeyCode.Tab;
				names["return"] = KeyCode.Return;
				names["escape"] = KeyCode.Escape;
				names["space"] = KeyCode.Space;
				names["delete"] = KeyCode.Delete;
				names["enter"] = KeyCode.KeypadEnter;
				names["up"] = KeyCode.UpArrow;
				names["down"] = KeyCode.DownArrow;
				names["right"] = KeyCode.RightArrow;
				names["left"] = KeyCode.LeftArrow;
				names["right shift"] = KeyCode.RightShift;
				names["left shift"] = KeyCode.LeftShift;
				names["right ctrl"] = KeyCode.RightControl;
				names["left ctrl"] = KeyCode.LeftControl;
				names["right alt"] = KeyCode.RightAlt;
				names["left alt"] = KeyCode.LeftAlt;
				names["mouse 0"] = KeyCode.Mouse0;
				names["mouse 1"] = KeyCode.Mouse1;
				names["mouse 2"] = KeyCode.Mouse2;
				s_KeyNames = names;
			}
			KeyCode key;
			if (name == null || !s_KeyNames.TryGetValue(name, out key))
				throw new ArgumentException("Input Key named: " + name + " is unknown");
			return key;
		}
	}
}
