// Stand-in for UnityEngine.Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame and AsyncOperation (Unity engine).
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
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
    }

    // A running routine of a MonoBehaviour, resumed by the frame loop
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Routine }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Done;
        internal Wait m_Wait;
        internal int m_Frame;
        internal double m_Time;
        // A yielded IEnumerator runs as a nested routine: stopping this one stops it too
        private Coroutine m_Nested;
        private List<Coroutine> m_Waiters = new List<Coroutine>();

        private Coroutine()
        {
        }

        internal static Coroutine start(MonoBehaviour owner, IEnumerator routine, Coroutine parent)
        {
            Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine };
            Engine.s_Routines.Add(c);
            if (parent != null)
            {
                parent.m_Nested = c;
            }
            c.step();
            return c;
        }

        internal bool ready
        {
            get
            {
                return m_Wait == Wait.Frame ? Engine.s_Frame >= m_Frame
                    : m_Wait == Wait.Seconds && Engine.s_Frame >= m_Frame && Engine.s_Time >= m_Time - 1e-6;
            }
        }

        // Runs the routine to its next yield and notes what it waits for
        internal void step()
        {
            while (!m_Done)
            {
                object current;
                try
                {
                    if (!m_Routine.MoveNext())
                    {
                        finish();
                        return;
                    }
                    current = m_Routine.Current;
                }
                catch (Exception e)
                {
                    Engine.logException(e);
                    finish();
                    return;
                }
                if (m_Done)
                {
                    return;
                }
                Coroutine inner = current as Coroutine;
                if (current is IEnumerator routine)
                {
                    inner = start(m_Owner, routine, this);
                }
                if (inner != null)
                {
                    if (inner.m_Done)
                    {
                        continue;
                    }
                    m_Wait = Wait.Routine;
                    inner.m_Waiters.Add(this);
                    return;
                }
                m_Frame = Engine.s_Frame + 1;
                if (current is WaitForSeconds wait)
                {
                    m_Wait = Wait.Seconds;
                    m_Time = Engine.s_Time + wait.m_Seconds;
                }
                else if (current is WaitForEndOfFrame)
                {
                    m_Wait = Wait.EndOfFrame;
                    if (Engine.s_InFrame && !Engine.s_InEndOfFrame)
                    {
                        m_Frame = Engine.s_Frame;
                    }
                }
                else
                {
                    // Anything else, an AsyncOperation included, waits one frame here; Unity holds
                    // a routine on an AsyncOperation until the operation is done.
                    m_Wait = Wait.Frame;
                }
                return;
            }
        }

        private void finish()
        {
            m_Done = true;
            Engine.s_Routines.Remove(this);
            foreach (Coroutine waiter in m_Waiters)
            {
                if (!waiter.m_Done)
                {
                    waiter.step();
                }
            }
        }

        internal void stop()
        {
            m_Done = true;
            Engine.s_Routines.Remove(this);
            if (m_Nested != null)
            {
                m_Nested.stop();
            }
        }
    }
}
