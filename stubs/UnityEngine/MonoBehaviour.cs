// Stand-in for Unity's MonoBehaviour, coroutines, yield instructions and Time (not the engine itself).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stopped = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in Host.routines) if (c.owner == this && c.root == routine) c.stopped = true; }
        public void StopAllCoroutines() { foreach (var c in Host.routines) if (c.owner == this) c.stopped = true; }
    }

    public class YieldInstruction
    {
        // Not Unity API: hook for other stand-ins; a coroutine that yields this waits while it is true.
        public virtual bool keepWaiting { get { return false; } }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int resumeFrame;
        internal double resumeAt;
        internal bool done, stopped;

        /// <summary>
        /// Not part of Unity's Coroutine, which has no public members. It lets a coroutine that
        /// yields another wait until that one is done or stopped.
        /// </summary>
        public override bool keepWaiting { get { return !done && !stopped; } }

        internal bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount < resumeFrame) return false;
            if (wait is WaitForSeconds) return Host.Now + 1e-4 >= resumeAt;
            return !(wait is YieldInstruction y) || !y.keepWaiting;
        }

        // Runs the routine (and nested IEnumerators) up to its next yield.
        internal void Advance()
        {
            while (true)
            {
                if (stopped || owner.destroyed) { done = true; return; }
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Host.Report(e); done = true; return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count > 0) continue;
                    done = true;
                    // Coroutines that wait for this one go on at once.
                    foreach (var r in Host.routines.ToArray()) if (r.wait == this && !r.done && !r.stopped) r.Advance();
                    return;
                }
                wait = top.Current;
                if (wait is IEnumerator nested) { stack.Push(nested); continue; }
                resumeFrame = Time.frameCount + 1;
                if (wait is WaitForSeconds w) resumeAt = Host.Now + w.seconds;
                return;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get { return (float)Host.Now; } }
        public static int frameCount { get; internal set; }
    }
}
