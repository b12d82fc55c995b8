// Stands in for Unity's coroutine yield types: YieldInstruction, WaitForSeconds, WaitForSecondsRealtime, CustomYieldInstruction, Coroutine. A plain stand-in (the loop in Engine runs them).
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        readonly double start;
        /// <summary>
        /// Timing starts at construction, and the empty Reset never restarts it; Unity's version
        /// starts timing at the first keepWaiting check.
        /// </summary>
        public WaitForSecondsRealtime(float time) { waitTime = time; start = Time.realClock; }
        public override bool keepWaiting { get { return Time.realClock < start + waitTime - 1e-6; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object wait;
        internal int frame;
        internal double until;
        internal Coroutine() { }
        internal void Stop() { done = true; }
    }
}
