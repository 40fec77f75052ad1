/*
 * Forwards each 2D trigger entry's collider to a serialized ColliderEvent, skipping it when unset.
 */
using UnityEngine;

public class TriggerEvent : MonoBehaviour
{
    public ColliderEvent Event;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (Event != null)
            Event.Invoke(other);
    }
}
