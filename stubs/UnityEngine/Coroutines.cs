// Stand-in for the Unity engine (not a rebuilt engine): coroutines and what they may yield.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly System.Func<bool> predicate;

        public WaitUntil(System.Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    /// <summary>A running coroutine: a stack of enumerators (nested ones on top) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal int yieldFrame;
        internal float resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame
        {
            get { return waitingFor is WaitForEndOfFrame; }
        }

        internal bool Ready
        {
            get
            {
                if (waitingFor is WaitForEndOfFrame)
                    return true;
                if (yieldFrame >= Time.frameCount)
                    return false;
                if (waitingFor is WaitForSeconds)
                    return Time.time >= resumeTime;
                if (waitingFor is Coroutine other)
                    return other.done;
                if (waitingFor is CustomYieldInstruction custom)
                    return !custom.keepWaiting;
                return true;
            }
        }

        /// <summary>Runs the coroutine up to its next yield.</summary>
        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    EngineLoop.ReportException(e);
                    done = true;
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                        done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                waitingFor = current;
                yieldFrame = Time.frameCount;
                if (current is WaitForSeconds wait)
                    resumeTime = Time.time + wait.seconds;
                return;
            }
        }
    }
}
