// Stand-in for Unity's yield instructions; the frame loop in Engine decides when each one is over.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction
    {
    }

    public partial class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed partial class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>A running coroutine: a stack of enumerators stepped by the frame loop.</summary>
    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeTime;
        internal bool finished;
        internal int lastFrame;

        internal void Stop()
        {
            finished = true;
            stack.Clear();
        }
    }

    public partial class AsyncOperation : YieldInstruction
    {
        internal bool done;

        public bool isDone
        {
            get { return done; }
        }

        public float progress
        {
            get { return done ? 1f : 0f; }
        }

        public bool allowSceneActivation = true;
    }
}
