// Stand-in for UnityEngine's TouchScreenKeyboard: an on-screen keyboard fed by the start's typed text and keys.
namespace UnityEngine
{
	public enum TouchScreenKeyboardType
	{
		Default = 0,
		NumberPad = 4
	}

	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard current;

		string m_Text;
		bool m_Active;
		bool m_Done;
		bool m_Canceled;

		public static bool hideInput { get; set; }

		public static bool visible { get { return current != null && current.m_Active; } }

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public bool active
		{
			get { return m_Active; }
			set
			{
				m_Active = value;
				if (value)
					current = this;
				else if (current == this)
					current = null;
			}
		}

		public bool done { get { return m_Done; } }
		public bool wasCanceled { get { return m_Canceled; } }

		readonly TouchScreenKeyboardType m_Type;

		TouchScreenKeyboard(string text, TouchScreenKeyboardType keyboardType)
		{
			m_Text = text ?? string.Empty;
			m_Type = keyboardType;
		}

		/// <summary>
		/// The autocorrection, multiline and secure arguments are ignored here, while Unity passes
		/// them on to the device's on-screen keyboard.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false)
		{
			if (current != null)
				current.m_Active = false;
			TouchScreenKeyboard keyboard = new TouchScreenKeyboard(text, keyboardType);
			keyboard.active = true;
			return keyboard;
		}

		internal void Type(string typed)
		{
			foreach (char c in typed)
			{
				if (c == '\b')
				{
					if (m_Text.Length > 0) m_Text = m_Text.Substring(0, m_Text.Length - 1);
				}
				else if (m_Type != TouchScreenKeyboardType.NumberPad || char.IsDigit(c))
					m_Text += c;
			}
		}

		internal void Finish(bool canceled)
		{
			if (canceled)
				m_Canceled = true;
			else
				m_Done = true;
			active = false;
		}
	}
}
