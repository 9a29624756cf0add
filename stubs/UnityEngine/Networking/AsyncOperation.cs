// Stand-in for Unity's AsyncOperation and UnityWebRequestAsyncOperation: already finished when returned, so a coroutine yielding one resumes next frame.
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

namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation(UnityWebRequest request)
		{
			webRequest = request;
		}

		public UnityWebRequest webRequest { get; private set; }
	}
}
