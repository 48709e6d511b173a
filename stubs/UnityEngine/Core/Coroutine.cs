// Stand-in for the Unity engine's coroutine types (stubs/): Coroutine and the yield instructions
// WaitForSeconds (scaled time), WaitForSecondsRealtime, WaitForFixedUpdate, CustomYieldInstruction.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    // Yielded, it runs as a nested routine that waits one frame at a time while keepWaiting is true.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public virtual void Reset() { }
    }

    // Waits in unscaled game time; the wait starts at the first check, i.e. when it is yielded.
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_Seconds;
        private double m_Until = -1;

        public WaitForSecondsRealtime(float time) { m_Seconds = time; }

        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0) m_Until = Time.s_UnscaledTime + m_Seconds;
                if (Time.s_UnscaledTime < m_Until - Time.Epsilon) return true;
                m_Until = -1;
                return false;
            }
        }
    }

    // A running routine of a MonoBehaviour: a stack of enumerators (a yielded IEnumerator runs on top
    // of the one that yielded it) and what the top one waits for.
    public sealed class Coroutine : YieldInstruction
    {
        private enum Wait { Frame, Seconds, FixedUpdate, Coroutine }

        internal readonly MonoBehaviour m_Owner;
        private readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
        internal bool m_Done;
        private Wait m_Wait;
        private int m_ReadyFrame;
        private double m_ResumeAt;
        private Coroutine m_WaitFor;
        // The routine waiting for this one: it goes on as soon as this one has finished.
        private Coroutine m_Waiter;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Add(routine);
        }

        internal bool WaitsForFixedUpdate { get { return !m_Done && m_Wait == Wait.FixedUpdate; } }

        // Checked in the coroutine phase of a frame; every wait lasts at least until the next frame.
        internal bool IsReady
        {
            get
            {
                if (m_Done || Time.frameCount < m_ReadyFrame) return false;
                switch (m_Wait)
                {
                    case Wait.Seconds: return Time.s_Time >= m_ResumeAt - Time.Epsilon;
                    case Wait.FixedUpdate: return false;
                    case Wait.Coroutine: return m_WaitFor.m_Done;
                    default: return true;
                }
            }
        }

        internal void Resume()
        {
            while (!m_Done)
            {
                IEnumerator top = m_Stack[m_Stack.Count - 1];
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.RemoveAt(m_Stack.Count - 1);
                    if (m_Stack.Count > 0) continue;
                    Stop();
                    if (m_Waiter != null && m_Waiter.m_Wait == Wait.Coroutine && m_Waiter.m_WaitFor == this) m_Waiter.Resume();
                    return;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    m_Stack.Add(nested);
                    continue;
                }
                m_ReadyFrame = Time.frameCount + 1;
                switch (yielded)
                {
                    case WaitForSeconds w:
                        m_Wait = Wait.Seconds;
                        m_ResumeAt = Time.s_Time + w.m_Seconds;
                        break;
                    case WaitForFixedUpdate _:
                        m_Wait = Wait.FixedUpdate;
                        break;
                    case Coroutine c:
                        m_Wait = Wait.Coroutine;
                        m_WaitFor = c;
                        c.m_Waiter = this;
                        break;
                    default:
                        m_Wait = Wait.Frame;
                        break;
                }
                return;
            }
        }

        // Ends the routine (also how a finished one ends); the engine drops it from its list.
        internal void Stop()
        {
            if (m_Done) return;
            m_Done = true;
            m_Stack.Clear();
            m_WaitFor = null;
            m_Owner.m_Coroutines.Remove(this);
        }
    }
}
