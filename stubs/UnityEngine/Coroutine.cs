// Stand-in of the Unity engine (not the engine): Coroutine and the yield instructions the loop understands.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>A yield that waits while keepWaiting is true (checked once a frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    /// <summary>A running coroutine: a stack of iterators (nested IEnumerators run inside it) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_WaitFrame;
        internal float m_WakeTime;
        internal bool m_Done;

        Coroutine() { }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine };
            co.m_Stack.Push(routine);
            PlayerLoop.s_Coroutines.Add(co);
            co.Advance();
            return co;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in PlayerLoop.s_Coroutines.ToArray())
                if (co.m_Owner == owner && (routine == null || co.m_Routine == routine)) co.Finish();
        }

        internal void Finish()
        {
            if (m_Done) return;
            m_Done = true;
            m_Stack.Clear();
            foreach (Coroutine other in PlayerLoop.s_Coroutines.ToArray())
                if (!other.m_Done && other.m_Wait == this) other.Advance();
        }

        /// <summary>Runs the routine until its next yield (or its end) and records what it waits for.</summary>
        internal void Advance()
        {
            m_Wait = null;
            while (!m_Done)
            {
                if (!Object.Alive(m_Owner) || m_Stack.Count == 0) { Finish(); return; }
                IEnumerator top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (m_Done) return;
                if (!more) { m_Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
                m_Wait = y;
                m_WaitFrame = Time.frameCount;
                if (y is WaitForSeconds w) m_WakeTime = Time.time + w.m_Seconds;
                if (y is Coroutine c && c.m_Done) continue;
                return;
            }
        }

        /// <summary>Whether the routine can go on at this point of the frame.</summary>
        internal bool Ready(PlayerLoop.Phase phase)
        {
            object w = m_Wait;
            switch (phase)
            {
                case PlayerLoop.Phase.Fixed: return w is WaitForFixedUpdate && Time.frameCount > m_WaitFrame;
                case PlayerLoop.Phase.EndOfFrame: return w is WaitForEndOfFrame;
            }
            if (w is WaitForFixedUpdate || w is WaitForEndOfFrame) return false;
            if (w is Coroutine c) return c.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            if (Time.frameCount <= m_WaitFrame) return false;
            if (w is WaitForSeconds) return Time.time >= m_WakeTime;
            return true;
        }
    }
}
