/*
 * A coroutine wait lasting a number of seconds on TimeManager's unscaled clock; Init sets a new
 * end time, so an instance can be started again.
 */
using UnityEngine;

public class WaitForUnscaledSeconds : CustomYieldInstruction
{
    float _endTime;
    public bool working;
    public WaitForUnscaledSeconds(float seconds)
    {
        Init(seconds);
    }

    public void Init(float seconds)
    {
        _endTime = TimeManager.GetTime(true) + seconds;
        working = true;
    }

    public override bool keepWaiting
    {
        get
        {
            // This local shadows the field; the field is cleared once the end time is reached and
            // set again only by Init.
            bool working = TimeManager.GetTime(true) < _endTime;
            if (!working) this.working = false;
            return working;
        }
    }
}
