// Stand-in for UnityEngine's GUI: immediate-mode controls recorded for the headless start.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		internal struct Affine
		{
			public float m00, m01, m03, m10, m11, m13;

			public static Affine identity { get { return new Affine { m00 = 1f, m11 = 1f }; } }

			public Vector2 Apply(float x, float y)
			{
				return new Vector2(m00 * x + m01 * y + m03, m10 * x + m11 * y + m13);
			}

			public Vector2 Invert(Vector2 p)
			{
				float det = m00 * m11 - m01 * m10;
				if (det == 0f)
					return new Vector2(float.NaN, float.NaN);
				float x = p.x - m03, y = p.y - m13;
				return new Vector2((m11 * x - m01 * y) / det, (m00 * y - m10 * x) / det);
			}

			public static Affine operator *(Affine a, Affine b)
			{
				return new Affine
				{
					m00 = a.m00 * b.m00 + a.m01 * b.m10,
					m01 = a.m00 * b.m01 + a.m01 * b.m11,
					m03 = a.m00 * b.m03 + a.m01 * b.m13 + a.m03,
					m10 = a.m10 * b.m00 + a.m11 * b.m10,
					m11 = a.m10 * b.m01 + a.m11 * b.m11,
					m13 = a.m10 * b.m03 + a.m11 * b.m13 + a.m13
				};
			}
		}

		struct Clip
		{
			public float ox, oy;
			public float x0, y0, x1, y1;
			public bool inWindow;
			public int window;
		}

		static GUISkin s_Skin;
		static GUISkin s_DefaultSkin;
		static Affine s_Matrix = Affine.identity;
		static Clip s_Clip = RootClip();
		static readonly Stack<Clip> s_Clips = new Stack<Clip>();
		static string s_NextName;
		static Color s_Color = new Color(1f, 1f, 1f, 1f);
		static bool s_Enabled = true;

		public static GUISkin skin
		{
			get
			{
				if (s_Skin == null)
				{
					if (s_DefaultSkin == null)
					{
						s_DefaultSkin = new GUISkin();
						s_DefaultSkin.name = "default";
					}
					s_Skin = s_DefaultSkin;
				}
				return s_Skin;
			}
			set { s_Skin = value; }
		}

		public static Color color { get { return s_Color; } set { s_Color = value; } }
		public static bool enabled { get { return s_Enabled; } set { s_Enabled = value; } }

		public static Matrix4x4 matrix
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = s_Matrix.m00; m.m01 = s_Matrix.m01; m.m03 = s_Matrix.m03;
				m.m10 = s_Matrix.m10; m.m11 = s_Matrix.m11; m.m13 = s_Matrix.m13;
				m.m22 = 1f; m.m33 = 1f;
				return m;
			}
			set
			{
				// Only the 2D affine entries are kept, so any depth, projection or z terms set on
				// the matrix are dropped and read back as identity, unlike Unity, which keeps the
				// whole matrix.
				s_Matrix = new Affine { m00 = value.m00, m01 = value.m01, m03 = value.m03, m10 = value.m10, m11 = value.m11, m13 = value.m13 };
			}
		}

		public static void Label(Rect position, string text) { Label(position, text, skin.GetStyle("label")); }
		public static void Label(Rect position, Texture image) { Label(position, image, skin.GetStyle("label")); }
		public static void Label(Rect position, string text, GUIStyle style) { Draw("Label", position, text, null, style, false); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Draw("Label", position, null, image, style, false); }

		public static bool Button(Rect position, string text) { return Button(position, text, skin.GetStyle("button")); }
		public static bool Button(Rect position, string text, GUIStyle style) { return DoButton(position, text, null, style); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return DoButton(position, null, image, style); }

		public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
		{
			CheckOnGUI();
			int id = GUIRecorder.NextControlId();
			string name = TakeControlName();
			Draw("Toggle", position, text, null, style, value);
			if (Pressed(id, "Toggle", position, false, name))
				return !value;
			return value;
		}

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			return SelectionGrid(position, selected, texts, xCount, skin.GetStyle("button"));
		}

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style)
		{
			CheckOnGUI();
			int id = GUIRecorder.NextControlId();
			string name = TakeControlName();
			int count = texts != null ? texts.Length : 0;
			if (count == 0)
				return selected;
			int columns = Math.Max(1, Math.Min(xCount, count));
			int rows = (count + columns - 1) / columns;
			float w = position.width / columns, h = position.height / rows;
			Event e = Event.current;
			int result = selected;
			for (int i = 0; i < count; i++)
			{
				Rect cell = new Rect(position.x + (i % columns) * w, position.y + (i / columns) * h, w, h);
				Draw("SelectionGrid", cell, texts[i], null, style, i == selected);
				if (s_Enabled && Hit(cell, e))
				{
					if (e.type == EventType.MouseDown)
						GUIRecorder.Candidate(id, "SelectionGrid", false, name, s_Clip.inWindow, s_Clip.window);
					else if (e.type == EventType.MouseUp && GUIRecorder.IsHot(id, "SelectionGrid"))
						result = i;
				}
			}
			if (s_Enabled && e.type == EventType.MouseUp && GUIRecorder.IsHot(id, "SelectionGrid"))
			{
				GUIRecorder.ReleaseHot();
				e.Use();
			}
			return result;
		}

		public static string TextField(Rect position, string text) { return TextField(position, text, skin.GetStyle("textfield")); }
		public static string TextField(Rect position, string text, GUIStyle style) { return DoTextField("TextField", position, text, '\0', style); }

		public static string PasswordField(Rect position, string password, char maskChar) { return PasswordField(position, password, maskChar, skin.GetStyle("textfield")); }
		public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style) { return DoTextField("PasswordField", position, password, maskChar, style); }

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image, scaleMode, true, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image, scaleMode, alphaBlend, 0f); }

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
			// scaleMode, alphaBlend and imageAspect are ignored, and no style is recorded; only
			// the texture name and the clipped rect are kept.
			Draw("DrawTexture", position, null, image, null, false);
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
		{
			// texCoords is ignored, so this records the same entry as a plain DrawTexture.
			Draw("DrawTexture", position, null, image, null, false);
		}

		public static void BeginGroup(Rect position) { PushGroup(position, null); }
		public static void BeginGroup(Rect position, GUIStyle style) { PushGroup(position, style); }
		public static void EndGroup() { Pop(); }

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return DoScrollView(position, scrollPosition, viewRect); }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return DoScrollView(position, scrollPosition, viewRect); }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) { return DoScrollView(position, scrollPosition, viewRect); }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) { return DoScrollView(position, scrollPosition, viewRect); }
		public static void EndScrollView() { Pop(); }

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			CheckOnGUI();
			int depth = s_Clips.Count;
			s_Clips.Push(s_Clip);
			s_Clip = RootClip();
			Draw("Window", clientRect, text, null, style, false);
			Rect area = Bounds(clientRect);
			GUIRecorder.WindowDrawn(id, area);
			s_Clip = new Clip { ox = clientRect.x, oy = clientRect.y, x0 = area.x, y0 = area.y, x1 = area.x + area.width, y1 = area.y + area.height, inWindow = true, window = id };
			try
			{
				// The window function runs at once, inside this call, where Unity runs window
				// functions after the script's OnGUI has finished.
				if (func != null)
					func(id);
			}
			finally
			{
				while (s_Clips.Count > depth + 1)
					s_Clips.Pop();
				s_Clip = s_Clips.Pop();
			}
			// No dragging is handled here, so the rect comes back exactly as passed.
			return clientRect;
		}

		public static void BringWindowToFront(int windowID) { GUIRecorder.BringToFront(windowID); }

		public static void SetNextControlName(string name) { s_NextName = name; }
		public static void FocusControl(string name) { GUIRecorder.Focus(name); }

		internal static void ResetState()
		{
			s_Skin = null;
			s_Matrix = Affine.identity;
			s_Clips.Clear();
			s_Clip = RootClip();
			s_Color = new Color(1f, 1f, 1f, 1f);
			s_Enabled = true;
			s_NextName = null;
		}

		internal static Vector2 ScreenToLocal(Vector2 screenPoint)
		{
			Vector2 p = s_Matrix.Invert(screenPoint);
			return new Vector2(p.x - s_Clip.ox, p.y - s_Clip.oy);
		}

		internal static void RotateAroundPivot(float angle, Vector2 pivot)
		{
			float px = pivot.x + s_Clip.ox, py = pivot.y + s_Clip.oy;
			double r = angle * Math.PI / 180.0;
			float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
			Affine rotation = new Affine { m00 = c, m01 = -s, m03 = px - c * px + s * py, m10 = s, m11 = c, m13 = py - s * px - c * py };
			s_Matrix = rotation * s_Matrix;
		}

		static Clip RootClip()
		{
			return new Clip { x1 = Screen.width, y1 = Screen.height };
		}

		static void CheckOnGUI()
		{
			if (!GUIRecorder.inPass)
				throw new ArgumentException("You can only call GUI functions from inside OnGUI.");
		}

		static string TakeControlName()
		{
			string name = s_NextName;
			s_NextName = null;
			return name;
		}

		static Rect Bounds(Rect local)
		{
			float x = local.x + s_Clip.ox, y = local.y + s_Clip.oy;
			Vector2 a = s_Matrix.Apply(x, y);
			Vector2 b = s_Matrix.Apply(x + local.width, y);
			Vector2 c = s_Matrix.Apply(x, y + local.height);
			Vector2 d = s_Matrix.Apply(x + local.width, y + local.height);
			float x0 = Math.Max(Math.Min(Math.Min(a.x, b.x), Math.Min(c.x, d.x)), s_Clip.x0);
			float y0 = Math.Max(Math.Min(Math.Min(a.y, b.y), Math.Min(c.y, d.y)), s_Clip.y0);
			float x1 = Math.Min(Math.Max(Math.Max(a.x, b.x), Math.Max(c.x, d.x)), s_Clip.x1);
			float y1 = Math.Min(Math.Max(Math.Max(a.y, b.y), Math.Max(c.y, d.y)), s_Clip.y1);
			return new Rect(x0, y0, Math.Max(0f, x1 - x0), Math.Max(0f, y1 - y0));
		}

		static bool Hit(Rect local, Event e)
		{
			Vector2 s = e.screenMousePosition;
			if (s.x < s_Clip.x0 || s.x >= s_Clip.x1 || s.y < s_Clip.y0 || s.y >= s_Clip.y1)
				return false;
			Vector2 p = ScreenToLocal(s);
			float x0 = Math.Min(local.x, local.x + local.width), x1 = Math.Max(local.x, local.x + local.width);
			float y0 = Math.Min(local.y, local.y + local.height), y1 = Math.Max(local.y, local.y + local.height);
			return p.x >= x0 && p.x < x1 && p.y >= y0 && p.y < y1;
		}

		static void Draw(string kind, Rect position, string text, Texture image, GUIStyle style, bool on)
		{
			CheckOnGUI();
			Rect area = Bounds(position);
			if (area.width <= 0f || area.height <= 0f)
				return;
			string texture = image != null ? image.name : null;
			GUIRecorder.Record(kind, area, text, texture, style != null ? style.name : null, on, s_Enabled, s_Color.a);
		}

		static bool Pressed(int id, string kind, Rect position, bool field, string name)
		{
			Event e = Event.current;
			if (!s_Enabled)
				return false;
			if (e.type == EventType.MouseDown)
			{
				if (Hit(position, e))
					GUIRecorder.Candidate(id, kind, field, name, s_Clip.inWindow, s_Clip.window);
			}
			else if (e.type == EventType.MouseUp && GUIRecorder.IsHot(id, kind))
			{
				GUIRecorder.ReleaseHot();
				e.Use();
				return Hit(position, e);
			}
			return false;
		}

		static bool DoButton(Rect position, string text, Texture image, GUIStyle style)
		{
			CheckOnGUI();
			int id = GUIRecorder.NextControlId();
			string name = TakeControlName();
			Draw("Button", position, text, image, style, false);
			return Pressed(id, "Button", position, false, name);
		}

		static string DoTextField(string kind, Rect position, string text, char mask, GUIStyle style)
		{
			CheckOnGUI();
			int id = GUIRecorder.NextControlId();
			string name = TakeControlName();
			if (text == null)
				text = string.Empty;
			bool focused = GUIRecorder.IsFocused(id, name);
			if (focused)
			{
				if (s_Enabled)
					text = GUIRecorder.TakeEdits(text);
				GUIRecorder.SeenFocused(GUIRecorder.FieldName(kind, id, name));
			}
			Draw(kind, position, mask != '\0' ? new string(mask, text.Length) : text, null, style, focused);
			Pressed(id, kind, position, true, name);
			return text;
		}

		static void PushGroup(Rect position, GUIStyle style)
		{
			CheckOnGUI();
			if (style != null)
				Draw("Group", position, null, null, style, false);
			Push(position, position.x, position.y);
		}

		static Vector2 DoScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			CheckOnGUI();
			// No scrollbars are drawn and the bar flags and styles are ignored. The offset changes
			// only by clamping what the caller passes into 0 to the overflow size, so input never
			// scrolls the view as it can in Unity.
			float maxX = Math.Max(0f, viewRect.width - position.width);
			float maxY = Math.Max(0f, viewRect.height - position.height);
			Vector2 scroll = new Vector2(Math.Max(0f, Math.Min(scrollPosition.x, maxX)), Math.Max(0f, Math.Min(scrollPosition.y, maxY)));
			Push(position, position.x - scroll.x - viewRect.x, position.y - scroll.y - viewRect.y);
			return scroll;
		}

		static void Push(Rect position, float dx, float dy)
		{
			Rect area = Bounds(position);
			s_Clips.Push(s_Clip);
			s_Clip = new Clip
			{
				ox = s_Clip.ox + dx, oy = s_Clip.oy + dy,
				x0 = area.x, y0 = area.y, x1 = area.x + area.width, y1 = area.y + area.height,
				inWindow = s_Clip.inWindow, window = s_Clip.window
			};
		}

		static void Pop()
		{
			CheckOnGUI();
			// An EndGroup or EndScrollView with nothing to pop is silently ignored here, where
			// Unity reports a clip stack mismatch.
			if (s_Clips.Count > 0)
				s_Clip = s_Clips.Pop();
		}
	}
}
