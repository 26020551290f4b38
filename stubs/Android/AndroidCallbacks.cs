// Stand-in for the way the Android side answers the game (UnitySendMessage, plugin threads): what a device or SDK
// answers reaches the game on a later frame, and only behaviours that still exist hear it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class AndroidCallbacks
    {
        private static Runner s_Runner;

        public static void Post(Action call)
        {
            if (s_Runner == null)
            {
                GameObject go = new GameObject("Android Callbacks");
                Object.DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<Runner>();
            }
            s_Runner.m_Calls.Add(call);
        }

        // The handlers of an event whose objects have not been destroyed.
        public static List<T> Live<T>(T handlers) where T : Delegate
        {
            List<T> live = new List<T>();
            if (handlers != null)
            {
                foreach (Delegate handler in handlers.GetInvocationList())
                {
                    Object owner = handler.Target as Object;
                    if (!(handler.Target is Object) || owner != null)
                    {
                        live.Add((T)handler);
                    }
                }
            }
            return live;
        }

        internal class Runner : MonoBehaviour
        {
            public readonly List<Action> m_Calls = new List<Action>();

            private void Update()
            {
                Action[] calls = m_Calls.ToArray();
                m_Calls.Clear();
                foreach (Action call in calls)
                {
                    call();
                }
            }
        }
    }
}
