// Stand-in for UnityEngine's Screen: the size of the headless screen (1024x768 unless the start sets it).
namespace UnityEngine
{
	public static class Screen
	{
		static int s_Width = 1024;
		static int s_Height = 768;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			if (width > 0) s_Width = width;
			if (height > 0) s_Height = height;
		}
	}
}
