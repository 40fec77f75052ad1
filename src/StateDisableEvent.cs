/*
 * Runs a configured UnityEvent whenever a StateDisable message reaches this object.
 */
using UnityEngine;
using UnityEngine.Events;

public class StateDisableEvent : MonoBehaviour {

    public UnityEvent Event;

    void StateDisable()
    {
        if (Event != null)
        {
            Event.Invoke();
        }
    }
}
