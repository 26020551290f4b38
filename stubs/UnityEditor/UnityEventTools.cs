// Stand-in for UnityEditor.Events.UnityEventTools (Unity editor): wires a persistent listener, as the editor's inspector does.
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        // Kept as (target, method name) in the event's serialized calls, so Instantiate points it at the clone
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.addPersistent(call.Target as UnityEngine.Object, call.Method.Name);
        }
    }
}
