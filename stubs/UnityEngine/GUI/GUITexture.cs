// Stand-in for UnityEngine's legacy GUITexture component (only the members this game calls; nothing is drawn).
namespace UnityEngine
{
	public class GUITexture : Behaviour
	{
		public Rect pixelInset { get; set; }
	}
}
