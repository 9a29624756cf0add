// Stand-in for UnityEngine's GUIUtility (only the members this game calls).
namespace UnityEngine
{
	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			GUI.RotateAroundPivot(angle, pivotPoint);
		}

		public static Vector2 ScreenToGUIPoint(Vector2 screenPoint)
		{
			return GUI.ScreenToLocal(screenPoint);
		}
	}
}
