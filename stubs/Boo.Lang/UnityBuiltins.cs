// Stand-in for UnityScript.Lang.UnityBuiltins (the parseInt overload this game calls); it also gives `using UnityScript.Lang;` a namespace.
namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static int parseInt(int value)
		{
			return value;
		}
	}
}
