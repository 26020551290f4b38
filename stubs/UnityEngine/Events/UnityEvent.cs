// Stand-in for UnityEngine.Events.UnityAction and UnityEvent (Unity engine): editor-wired (persistent) calls, then runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        // Serialized, so Instantiate copies them and points their targets at the clones
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        // Runtime listeners are not serialized (a clone starts without them)
        [NonSerialized] private List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        public void Invoke()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                call.invoke();
            }
            foreach (UnityAction call in m_Calls.ToArray())
            {
                call();
            }
        }

        internal void addPersistent(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName });
        }
    }

    [Serializable]
    internal class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_MethodName;

        // Calls the target's parameterless method of that name; a missing or destroyed target is skipped, as in Unity
        internal void invoke()
        {
            if (m_Target == null)
            {
                return;
            }
            for (Type type = m_Target.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(m_MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(m_Target, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }
}
