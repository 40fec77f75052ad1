// Stand-in for the Unity editor (UnityEditor.Events): UnityEventTools, adding persistent listeners as the inspector does. Not the real engine.
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) => unityEvent.persistent.Add(call);
        /// <summary>A no-parameter method as listener of an event of any kind.</summary>
        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call) => unityEvent.persistent.Add(call);
    }
}
