// Stand-in for UnityEngine's GUISkin: styles made on demand, looked up without regard to case.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUISkin : Object
	{
		readonly Dictionary<string, GUIStyle> m_Styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

		public GUIStyle GetStyle(string styleName)
		{
			string key = styleName ?? string.Empty;
			GUIStyle style;
			if (!m_Styles.TryGetValue(key, out style))
			{
				style = new GUIStyle();
				style.name = key;
				m_Styles.Add(key, style);
			}
			return style;
		}
	}
}
