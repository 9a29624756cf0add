// Stand-in for UnityEngine's small GUI and text enums: ScaleMode, TextAnchor, TextAlignment.
namespace UnityEngine
{
	public enum ScaleMode
	{
		StretchToFill = 0,
		ScaleToFit = 2
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
		MiddleCenter = 4
	}

	public enum TextAlignment
	{
		Left = 0,
		Center = 1
	}
}
