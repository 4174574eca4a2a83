// Stand-in for Unity's UnityEngine.AsyncOperation: finishes over the next frames of the loop.
namespace UnityEngine
{
    public class AsyncOperation
    {
        int framesLeft = 2;

        internal AsyncOperation()
        {
            Host.pending.Add(this);
        }

        public bool isDone { get; private set; }

        internal bool Advance()
        {
            // Done after two Advance calls, not when real loading ends as in Unity.
            isDone = --framesLeft <= 0;
            return isDone;
        }
    }
}
