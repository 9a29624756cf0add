// Stand-in for UnityEngine's GUIContent (only the members this game calls).
namespace UnityEngine
{
	public class GUIContent
	{
		public string text;

		public GUIContent(string text)
		{
			this.text = text;
		}
	}
}
