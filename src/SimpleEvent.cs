/*
 * An inspector-wired UnityEvent that fires when Trigger is called, and once in Start when
 * ExecuteOnAwake is set.
 */
using UnityEngine;
using UnityEngine.Events;

public class SimpleEvent : MonoBehaviour
{
    public bool ExecuteOnAwake;

    [Space]
    public UnityEvent Event;

    void Start()
    {
        if (ExecuteOnAwake)
            Trigger();
    }

    public void Trigger()
    {
        if(Event != null)
            Event.Invoke();
    }
}
