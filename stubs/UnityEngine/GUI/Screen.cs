// Stand-in for UnityEngine's Screen: the size of the headless screen (1024x768).
namespace UnityEngine
{
	public static class Screen
	{
		static int s_Width = 1024;
		static int s_Height = 768;

		/// <summary>
		/// Always 1024x768, where Unity's Screen follows the real window.
		/// </summary>
		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
	}
}
