// Stands in for UnityEngine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Time, EndOfFrame, Fixed, Other }

        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Wait wait;
        internal int resumeFrame;        // Frame/Time/EndOfFrame: not before this frame
        internal double resumeTime;      // Time: not before this scaled time
        internal int resumeFixedStep;    // Fixed: not before this fixed step
        internal Coroutine waitCoroutine;
        internal AsyncOperation waitOperation;
    }

    /// <summary>The runtime's coroutine scheduler.</summary>
    internal static class Coroutines
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            // A null routine gives null here, with no error, while Unity's StartCoroutine throws a
            // NullReferenceException for one.
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            running.Add(c);
            Step(c);
            return c;
        }

        public static void Stop(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (!which(c)) continue;
                c.done = true;
                running.Remove(c);
            }
        }

        /// <summary>Runs the coroutine up to its next yield and records what it waits for.</summary>
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done) return;    // stopped from inside
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is Coroutine other && other.done) continue;
                if (y is AsyncOperation op && op.isDone) continue;
                Schedule(c, y);
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }

        static void Schedule(Coroutine c, object y)
        {
            c.waitCoroutine = y as Coroutine;
            c.waitOperation = y as AsyncOperation;
            c.resumeFrame = Time.frameCount + 1;
            switch (y)
            {
                case WaitForSeconds w:
                    c.wait = Coroutine.Wait.Time;
                    c.resumeTime = Time.timeValue + w.seconds;
                    break;
                case WaitForEndOfFrame _:
                    c.wait = Coroutine.Wait.EndOfFrame;
                    if (Runtime.inFrame && !Runtime.pastEndOfFrame) c.resumeFrame = Time.frameCount;
                    break;
                case WaitForFixedUpdate _:
                    c.wait = Coroutine.Wait.Fixed;
                    c.resumeFixedStep = Runtime.fixedStepCount + 1;
                    break;
                case Coroutine _:
                case AsyncOperation _:
                    c.wait = Coroutine.Wait.Other;
                    break;
                default:
                    c.wait = Coroutine.Wait.Frame;
                    break;
            }
        }

        static bool Due(Coroutine c, Coroutine.Wait phase)
        {
            if (c.done) return false;
            if (phase == Coroutine.Wait.Fixed) return c.wait == Coroutine.Wait.Fixed && Runtime.fixedStepCount >= c.resumeFixedStep;
            if (phase == Coroutine.Wait.EndOfFrame) return c.wait == Coroutine.Wait.EndOfFrame && Time.frameCount >= c.resumeFrame;
            switch (c.wait)
            {
                case Coroutine.Wait.Frame: return Time.frameCount >= c.resumeFrame;
                case Coroutine.Wait.Time: return Time.frameCount >= c.resumeFrame && Time.timeValue >= c.resumeTime - Time.Tolerance;
                case Coroutine.Wait.Other:
                    return c.waitCoroutine != null ? c.waitCoroutine.done : c.waitOperation.isDone;
                default: return false;
            }
        }

        /// <summary>Resumes every coroutine whose wait is over in this phase (Frame = the update phase).</summary>
        public static void Resume(Coroutine.Wait phase)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (Due(c, phase)) Step(c);
            }
        }
    }
}
