// Stand-in for the Unity engine (UnityEngine): coroutines and yield instructions, resumed by the frame loop. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        /// <summary>What it yielded last, in which frame and phase, and until when a WaitForSeconds lasts.</summary>
        internal object waitFor;
        internal int frame;
        internal bool atEndOfFrame;
        internal double until;
    }

    /// <summary>Waits for scaled time (Time.time).</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Polled once a frame until keepWaiting is false.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => _predicate();
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> All = new List<Coroutine>();
        static bool _inEndOfFrame;

        /// <summary>Runs the routine to its first yield at once; not on an inactive object.</summary>
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            All.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        /// <summary>Stops the owner's coroutines started under that name, or all of them for null.</summary>
        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (var coroutine in All)
                if (ReferenceEquals(coroutine.owner, owner) && (methodName == null || coroutine.methodName == methodName))
                    coroutine.done = true;
        }

        static void Advance(Coroutine coroutine)
        {
            bool more;
            try { more = coroutine.routine.MoveNext(); }
            catch (Exception e) { Scene.Report(e); more = false; }
            if (coroutine.done) return;
            if (!more)
            {
                coroutine.done = true;
                // Whoever waits on it goes on at once.
                foreach (var waiting in All.ToArray())
                    if (!waiting.done && waiting.waitFor == coroutine) Advance(waiting);
                return;
            }
            coroutine.waitFor = coroutine.routine.Current;
            coroutine.frame = Time.frameCount;
            coroutine.atEndOfFrame = _inEndOfFrame;
            if (coroutine.waitFor is WaitForSeconds wait) coroutine.until = Time.timeD + wait.seconds;
        }

        /// <summary>Resumes what waited since an earlier frame (or, at the end of frame, since before it).</summary>
        internal static void Run(bool endOfFrame)
        {
            _inEndOfFrame = endOfFrame;
            All.RemoveAll(c => c.done);
            foreach (var coroutine in All.ToArray())
            {
                if (coroutine.done || endOfFrame != coroutine.waitFor is WaitForEndOfFrame) continue;
                if (coroutine.frame == Time.frameCount && (!endOfFrame || coroutine.atEndOfFrame)) continue;
                try
                {
                    if (Ready(coroutine)) Advance(coroutine);
                }
                catch (Exception e)
                {
                    Scene.Report(e);
                    coroutine.done = true;
                }
            }
            _inEndOfFrame = false;
        }

        static bool Ready(Coroutine coroutine) => coroutine.waitFor switch
        {
            WaitForSeconds _ => Time.timeD >= coroutine.until,
            Coroutine other => other.done,
            IEnumerator nested => !nested.MoveNext(),
            _ => true,
        };
    }
}
