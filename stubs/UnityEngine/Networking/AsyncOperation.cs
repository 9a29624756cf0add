// Stand-in for Unity's AsyncOperation: already finished when returned, so a coroutine yielding one resumes next frame.
namespace UnityEngine
{
	public class AsyncOperation
	{
	}
}
