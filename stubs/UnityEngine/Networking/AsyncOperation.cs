// Stand-in for Unity's AsyncOperation: already finished when returned, so a coroutine yielding one resumes next frame.
namespace UnityEngine
{
	public class AsyncOperation
	{
		public bool isDone
		{
			get { return true; }
		}

		public float progress
		{
			get { return 1f; }
		}
	}
}
