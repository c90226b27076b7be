// Stand-in for Unity's UnityWebRequestAsyncOperation: done once the request's HTTP exchange has ended.
namespace UnityEngine.Networking
{
    internal sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        // Called from the request's background task.
        internal void Complete()
        {
            isDone = true;
        }
    }
}
