// Stand-in for what Unity draws on screen: records every GUI call of a pass and settles which control the mouse pressed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public static class GUIRecorder
	{
		public class Entry
		{
			public string Kind;
			public Rect Rect;
			public string Text;
			public string Texture;
			public string Style;
			public bool On;
			public bool Enabled = true;
			public float Alpha = 1f;

			public override string ToString()
			{
				CultureInfo c = CultureInfo.InvariantCulture;
				StringBuilder b = new StringBuilder();
				b.Append(Kind).Append(" (").Append(Rect.x.ToString("0.#", c)).Append(", ").Append(Rect.y.ToString("0.#", c))
					.Append(", ").Append(Rect.width.ToString("0.#", c)).Append(", ").Append(Rect.height.ToString("0.#", c)).Append(')');
				if (!string.IsNullOrEmpty(Text)) b.Append(" \"").Append(Text.Replace("\n", "\\n")).Append('"');
				if (Texture != null) b.Append(" [").Append(Texture).Append(']');
				if (!string.IsNullOrEmpty(Style)) b.Append(" style=").Append(Style);
				if (On) b.Append(" on");
				if (!Enabled) b.Append(" disabled");
				if (Alpha < 1f) b.Append(" alpha=").Append(Alpha.ToString("0.##", c));
				return b.ToString();
			}
		}

		struct ControlHit
		{
			public int id;
			public string kind;
			public bool field;
			public string name;
			public bool inWindow;
			public int window;
		}

		static List<Entry> s_Screen = new List<Entry>();
		static List<Entry> s_Entries = new List<Entry>();
		static readonly List<ControlHit> s_Candidates = new List<ControlHit>();
		static readonly List<KeyValuePair<int, Rect>> s_Windows = new List<KeyValuePair<int, Rect>>();
		static readonly List<int> s_WindowOrder = new List<int>();
		static EventType s_PassType;
		static int s_NextId;
		static int s_HotId = -1;
		static string s_HotKind;
		static int s_FocusId = -1;
		static string s_FocusName;
		static string s_FocusSeen;
		internal static bool inPass;
		internal static readonly StringBuilder pendingEdits = new StringBuilder();

		public static string FocusedField;

		public static Entry Find(string textOrTextureName)
		{
			if (string.IsNullOrEmpty(textOrTextureName))
				return null;
			foreach (Entry e in s_Screen)
				if (string.Equals(e.Text, textOrTextureName, StringComparison.OrdinalIgnoreCase) || string.Equals(e.Texture, textOrTextureName, StringComparison.OrdinalIgnoreCase))
					return e;
			foreach (Entry e in s_Screen)
				if ((e.Text != null && e.Text.IndexOf(textOrTextureName, StringComparison.OrdinalIgnoreCase) >= 0) || (e.Texture != null && e.Texture.IndexOf(textOrTextureName, StringComparison.OrdinalIgnoreCase) >= 0))
					return e;
			return null;
		}

		public static string Dump()
		{
			StringBuilder b = new StringBuilder();
			foreach (Entry e in s_Screen)
				b.Append(e).Append('\n');
			b.Append("focused: ").Append(FocusedField ?? "none").Append('\n');
			return b.ToString();
		}

		internal static bool EventPending { get { return Event.Pending; } }

		internal static void BeginPass()
		{
			Event.BeginPass();
			s_PassType = Event.current.type;
			s_Entries = new List<Entry>();
			s_Candidates.Clear();
			s_Windows.Clear();
			s_NextId = 0;
			s_FocusSeen = null;
			GUI.ResetState();
			inPass = true;
		}

		internal static void BeginOnGUI()
		{
			GUI.ResetState();
		}

		internal static void EndPass()
		{
			inPass = false;
			FocusedField = s_FocusSeen;
			if (s_PassType == EventType.MouseDown)
				Press(Event.current.screenMousePosition);
			else if (s_PassType == EventType.MouseUp)
				ReleaseHot();
			pendingEdits.Clear();
			s_Screen = s_Entries;
			GUI.ResetState();
			Event.EndPass();
		}

		internal static void Record(string kind, Rect rect, string text, string texture, string style, bool on, bool enabled, float alpha)
		{
			s_Entries.Add(new Entry { Kind = kind, Rect = rect, Text = text, Texture = texture, Style = style, On = on, Enabled = enabled, Alpha = alpha });
		}

		internal static int NextControlId()
		{
			return s_NextId++;
		}

		internal static void Candidate(int id, string kind, bool field, string name, bool inWindow, int window)
		{
			s_Candidates.Add(new ControlHit { id = id, kind = kind, field = field, name = name, inWindow = inWindow, window = window });
		}

		internal static bool IsHot(int id, string kind)
		{
			return s_HotId == id && s_HotKind == kind;
		}

		internal static void ReleaseHot()
		{
			s_HotId = -1;
			s_HotKind = null;
		}

		internal static bool IsFocused(int id, string name)
		{
			if (s_FocusName != null)
				return name == s_FocusName;
			return s_FocusId >= 0 && s_FocusId == id;
		}

		internal static void SeenFocused(string fieldName)
		{
			s_FocusSeen = fieldName;
		}

		internal static string FieldName(string kind, int id, string name)
		{
			return string.IsNullOrEmpty(name) ? kind + " " + id.ToString(CultureInfo.InvariantCulture) : name;
		}

		/// <summary>
		/// Typed text is always appended and backspace always cuts the last character, wherever the
		/// caret is, unlike Unity's text fields, which edit at the caret.
		/// </summary>
		internal static string TakeEdits(string text)
		{
			StringBuilder b = new StringBuilder(text);
			for (int i = 0; i < pendingEdits.Length; i++)
			{
				char c = pendingEdits[i];
				if (c == '\b')
				{
					if (b.Length > 0) b.Length--;
				}
				else if (!char.IsControl(c))
					b.Append(c);
			}
			pendingEdits.Clear();
			return b.ToString();
		}

		internal static void Focus(string name)
		{
			s_FocusId = -1;
			s_FocusName = string.IsNullOrEmpty(name) ? null : name;
		}

		internal static void WindowDrawn(int id, Rect area)
		{
			s_Windows.Add(new KeyValuePair<int, Rect>(id, area));
			if (!s_WindowOrder.Contains(id))
				s_WindowOrder.Add(id);
		}

		internal static void BringToFront(int id)
		{
			s_WindowOrder.Remove(id);
			s_WindowOrder.Add(id);
		}

		static void Press(Vector2 p)
		{
			int window = 0, rank = -1;
			foreach (KeyValuePair<int, Rect> w in s_Windows)
			{
				Rect r = w.Value;
				int order = s_WindowOrder.IndexOf(w.Key);
				if (p.x >= r.x && p.x < r.x + r.width && p.y >= r.y && p.y < r.y + r.height && order > rank)
				{
					window = w.Key;
					rank = order;
				}
			}
			if (rank >= 0)
				BringToFront(window);
			foreach (ControlHit c in s_Candidates)
			{
				if (c.inWindow != (rank >= 0) || (rank >= 0 && c.window != window))
					continue;
				s_HotId = c.id;
				s_HotKind = c.kind;
				if (c.field)
				{
					s_FocusId = c.id;
					s_FocusName = string.IsNullOrEmpty(c.name) ? null : c.name;
					FocusedField = FieldName(c.kind, c.id, c.name);
				}
				return;
			}
			Focus(null);
			FocusedField = null;
		}
	}
}
