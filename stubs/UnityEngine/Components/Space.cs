// Stand-in for UnityEngine's Space: the frame that Transform.Translate and Rotate work in.
namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}
}
