// Stand-in for UnityEngine's yield instructions and AsyncOperation (Unity 4.x API surface used by this project).
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal object wait;
        internal int frame;
        internal float until;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Fixed as finished (isDone true and internal, progress 1); Unity's isDone is public and
        /// follows the work.
        /// </summary>
        internal bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
    }
}
