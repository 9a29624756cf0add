// Stand-in for UnityEngine's GUIStyle: a named style whose size estimate follows its font size.
using System;

namespace UnityEngine
{
	public class GUIStyle
	{
		public string name = string.Empty;
		public int fontSize;

		public Vector2 CalcSize(GUIContent content)
		{
			float size = fontSize > 0 ? fontSize : 16f;
			string text = content != null && content.text != null ? content.text : string.Empty;
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string line in lines)
				longest = Math.Max(longest, line.Length);
			return new Vector2(0.55f * size * longest, 1.2f * size * lines.Length);
		}

		public override string ToString()
		{
			return name;
		}
	}
}
