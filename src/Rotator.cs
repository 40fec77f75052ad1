/*
 * Spins an object at AnglePerSecond around each enabled axis, in local or world Euler angles, and
 * keeps its own running total of the angle.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public bool UseLocalRotation;

    public bool X;
    public bool Y;
    public bool Z = true;

    public bool UseUnscaledTime;

    public float AnglePerSecond = 90f;

    private Transform _transform;
    private float _rotation;

    void Awake()
    {
        _transform = GetComponent<Transform> ();
        // The start angle is read from z alone, so X or Y rotation also begins from that value.
        _rotation = UseLocalRotation ? _transform.localEulerAngles.z : _transform.eulerAngles.z;
    }

    void Update()
    {
        Vector3 angle = UseLocalRotation ? _transform.localEulerAngles : _transform.eulerAngles;

        // At 90 degrees per second, half a second adds 45 degrees, and the total is never wrapped.
        _rotation += AnglePerSecond * TimeManager.GetDeltaTime(UseUnscaledTime);

        if (X) angle.x = _rotation;
        if (Y) angle.y = _rotation;
        if (Z) angle.z = _rotation;

        if (UseLocalRotation)
        {
            _transform.localEulerAngles = angle;
        }
        else
        {
            _transform.eulerAngles = angle;
        }
    }
}
