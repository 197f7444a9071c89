// Stand-in for Unity's coroutines and yield instructions, stepped by the engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Root;
        internal string MethodName;
        object waitingFor;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Root = routine;
            MethodName = Engine.IteratorMethodName(routine);
            stack.Push(routine);
        }

        internal void Stop()
        {
            Done = true;
            Owner.coroutines.Remove(this);
        }

        bool Waiting()
        {
            switch (waitingFor)
            {
                case null: return false;
                case WaitForSeconds w: return Time.time < w.until;
                case WaitForSecondsRealtime w: return w.keepWaiting;
                case CustomYieldInstruction c: return c.keepWaiting;
                case Coroutine c: return !c.Done;
                case AsyncOperation a: return !a.isDone;
                case WaitForEndOfFrame _: return false;
                case WaitForFixedUpdate _: return false;
                default: return false;
            }
        }

        /// <summary>Runs the coroutine until its next yield that has to wait.</summary>
        internal void Step()
        {
            if (Done) return;
            if (Waiting()) return;
            waitingFor = null;
            while (!Done)
            {
                if (Owner.destroyed || !Owner.gameObject.activeInHierarchy) { Stop(); return; }
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Stop();
                    Debug.LogException(e);
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is WaitForSeconds w) { w.until = Time.time + w.seconds; waitingFor = w; return; }
                if (y is WaitForSecondsRealtime wr) { wr.Begin(); waitingFor = wr; return; }
                if (y is CustomYieldInstruction cy) { if (cy.keepWaiting) { waitingFor = cy; return; } continue; }
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                if (y is Coroutine c) { if (!c.Done) { waitingFor = c; return; } continue; }
                if (y is AsyncOperation a) { if (!a.isDone) { waitingFor = a; return; } continue; }
                // Any other yielded value, such as WaitForEndOfFrame, WaitForFixedUpdate or null,
                // resumes on the next frame's Step. Unity instead resumes WaitForEndOfFrame late
                // in the same frame.
                waitingFor = y;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds, until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1f;
        public float waitTime;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        internal void Begin() { until = Time.realtimeSinceStartup + waitTime; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0f) Begin();
                return Time.realtimeSinceStartup < until;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public bool allowSceneActivation = true;
        public bool isDone { get { return done; } }
        /// <summary>
        /// Progress jumps from 0 to 1 here. The allowSceneActivation flag is never read, so a load
        /// finishes anyway, unlike Unity, which holds the scene back while the flag is false.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public int priority;
        public event Action<AsyncOperation> completed;
        internal void Finish()
        {
            done = true;
            completed?.Invoke(this);
        }
    }
}
