// Stand-in for UnityEngine's Event: the one event that each OnGUI pass of the headless frame loop handles.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		KeyDown = 4,
		Repaint = 7,
		Layout = 8,
		Ignore = 11,
		Used = 12
	}

	public class Event
	{
		static readonly Queue<Event> s_Queue = new Queue<Event>();
		static Event s_Current = new Event();

		EventType m_Type;
		readonly int m_Button;
		readonly Vector2 m_ScreenMousePosition;
		readonly bool m_Live;

		Event(EventType type, int button, Vector2 screenMousePosition)
		{
			m_Type = type;
			m_Button = button;
			m_ScreenMousePosition = screenMousePosition;
		}

		Event()
		{
			m_Type = EventType.Ignore;
			m_Live = true;
		}

		internal Vector2 screenMousePosition { get { return m_Live ? Input.guiMousePosition : m_ScreenMousePosition; } }

		public static Event current { get { return s_Current; } }

		public EventType type { get { return m_Type; } }
		public int button { get { return m_Button; } }

		public Vector2 mousePosition { get { return GUI.ScreenToLocal(screenMousePosition); } }

		public void Use()
		{
			m_Type = EventType.Used;
		}

		internal static bool Pending { get { return s_Queue.Count > 0; } }

		internal static void Enqueue(EventType type, int button, Vector2 screenMousePosition)
		{
			s_Queue.Enqueue(new Event(type, button, screenMousePosition));
		}

		internal static void BeginPass()
		{
			s_Current = s_Queue.Count > 0 ? s_Queue.Dequeue() : new Event(EventType.Repaint, 0, Input.guiMousePosition);
		}

		internal static void EndPass()
		{
			// Outside a pass, Event.current is this live Ignore event that follows Input's mouse,
			// where Unity gives null.
			s_Current = new Event();
		}
	}
}
