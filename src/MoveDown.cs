/*
 * Lowers the object by FallSpeed units per second; at 5 with a 0.02 s frame, it drops 0.1 per
 * frame.
 */
using UnityEngine;

public class MoveDown : BasicMover
{
    public bool UseUnscaledTime = false;

    public float FallSpeed = 5f;

    protected override void Pattern(ref float x, ref float y)
    {
        y -= FallSpeed * TimeManager.GetDeltaTime(UseUnscaledTime);
    }
}
