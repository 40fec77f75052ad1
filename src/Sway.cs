/*
 * Adds a periodic offset to the position that BasicMover passes in. Init records the start time
 * and position, and each Pattern call takes off the previous frame's offset and adds a fresh sin,
 * cos or tan offset on each chosen axis, so any other motion still accumulates.
 */
using UnityEngine;

public class Sway : BasicMover
{
    public enum SwayType
    {
        None,
        Sin,
        Cos,
        Tan
    }

    public SwayType X;
    public SwayType Y;
    public float TimeOffset;

    public bool SwayWithTime = false;
    public bool UseUnscaledTime = false;

    public float SwaySpeed = 5;
    public float SwayLength = Mathf.PI;

    float _startTime;
    Vector2 _startVector;
    float _x, _y;

    protected override void Init(float x, float y)
    {
        _startTime = TimeManager.GetTime(UseUnscaledTime);
        _startVector = new Vector2(x, y);

        _x = x;
        _y = y;
    }

    protected override void Pattern(ref float x, ref float y)
    {
        // Take off last frame's offset; the cases below add _startVector back, so only the wave
        // term stays in x and y.
        x -= _x;
        y -= _y;

        // With SwayWithTime off, phase counts from Init. SwaySpeed 5 gives five full cycles per
        // second.
        float t = TimeManager.GetTime(UseUnscaledTime) + TimeOffset - (SwayWithTime ? 0 : _startTime);
        float n = t * SwaySpeed * Mathf.PI * 2;

        switch (X)
        {
            case SwayType.Sin:
                _x = Mathf.Sin(n) * SwayLength + _startVector.x;
                break;
            case SwayType.Cos:
                _x = Mathf.Cos(n) * SwayLength + _startVector.x;
                break;
            case SwayType.Tan:
                _x = Mathf.Tan(n) * SwayLength + _startVector.x;
                break;
        }

        switch (Y)
        {
            case SwayType.Sin:
                _y = Mathf.Sin(n) * SwayLength + _startVector.y;
                break;
            case SwayType.Cos:
                _y = Mathf.Cos(n) * SwayLength + _startVector.y;
                break;
            case SwayType.Tan:
                _y = Mathf.Tan(n) * SwayLength + _startVector.y;
                break;
        }

        x += _x;
        y += _y;
    }
}
