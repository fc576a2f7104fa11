// Stand-in for Unity's coroutines (UnityEngine): Coroutine, the yield instructions and their scheduling in the player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>As in Unity: an IEnumerator that keeps the coroutine waiting (one frame at a time) while keepWaiting.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_Until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0) m_Until = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_Until;
                if (!wait) m_Until = -1;
                return wait;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Fixed, Other }

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly List<IEnumerator> stack = new List<IEnumerator>();
        internal bool done;
        internal Wait wait;
        internal float until;
        internal int yieldFrame;
        internal Coroutine waitingOn;

        internal Coroutine() { }
    }

    /// <summary>The coroutine scheduler, driven by Engine.Step.</summary>
    internal static class Coroutines
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Add(routine);
            all.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var co in all.ToArray())
                if (co.owner == (object)owner && !co.done && match(co)) Finish(co);
        }

        internal static void StopAllOf(MonoBehaviour owner)
        {
            foreach (var co in all.ToArray()) if ((object)co.owner == owner && !co.done) Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            all.Remove(co);
            // resume at once whoever yielded on it, as Unity does
            foreach (var w in all.ToArray())
                if (!w.done && w.wait == Coroutine.Wait.Other && (object)w.waitingOn == co)
                {
                    w.waitingOn = null;
                    Advance(w);
                }
        }

        static bool Alive(Coroutine co)
        {
            var o = co.owner;
            return !co.done && !o.destroyed && (object)o.gameObject != null && o.gameObject.activeInHierarchy;
        }

        /// <summary>Runs the coroutine to its next yield.</summary>
        static void Advance(Coroutine co)
        {
            while (true)
            {
                if (co.done) return;
                var top = co.stack[co.stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (!more)
                {
                    co.stack.RemoveAt(co.stack.Count - 1);
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                co.yieldFrame = Time.frameCount;
                co.waitingOn = null;
                if (y is WaitForSeconds ws) { co.wait = Coroutine.Wait.Seconds; co.until = Time.time + ws.m_Seconds; }
                else if (y is WaitForEndOfFrame) co.wait = Coroutine.Wait.EndOfFrame;
                else if (y is WaitForFixedUpdate) { co.wait = Coroutine.Wait.Fixed; co.until = Engine.fixedSteps; }
                else if (y is Coroutine c)
                {
                    if (c.done) co.wait = Coroutine.Wait.Frame;
                    else { co.wait = Coroutine.Wait.Other; co.waitingOn = c; }
                }
                else if (y is IEnumerator e) { co.stack.Add(e); continue; }
                else co.wait = Coroutine.Wait.Frame;
                return;
            }
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var co in all.ToArray())
            {
                if (co.done) continue;
                if (!Alive(co)) { Finish(co); continue; }
                if (ready(co)) Advance(co);
            }
        }

        /// <summary>After Update: yield null, WaitForSeconds, nested waits.</summary>
        internal static void RunUpdatePhase()
        {
            int f = Time.frameCount;
            float t = Time.time;
            Resume(co => co.yieldFrame < f &&
                (co.wait == Coroutine.Wait.Frame || (co.wait == Coroutine.Wait.Seconds && t >= co.until)));
        }

        internal static void RunEndOfFramePhase()
        {
            int f = Time.frameCount;
            Resume(co => co.wait == Coroutine.Wait.EndOfFrame && co.yieldFrame <= f);
        }

        internal static void RunFixedPhase(int fixedStep)
        {
            Resume(co => co.wait == Coroutine.Wait.Fixed && co.until < fixedStep);
        }

        internal static void Clear() { all.Clear(); }
    }
}
