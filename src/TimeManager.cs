using UnityEngine;

/// <summary>
/// Reads the engine's clock in one place and tells listeners when the time scale changes.
/// </summary>
public class TimeManager : Singleton<TimeManager>
{
    public FloatEvent OnTimeScaleChanged;

    /// <summary>
    /// Setting it changes the engine's time scale and fires OnTimeScaleChanged with the new value.
    /// </summary>
    public static float timeScale
    {
        get { return Time.timeScale; }
        set
        {
            Time.timeScale = value;
            if (S != null && S.OnTimeScaleChanged != null)
                S.OnTimeScaleChanged.Invoke(value);
        }
    }

    public static float GetDeltaTime(bool unscaled = false)
    {
        return unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
    }

    public static float GetTime(bool unscaled = false)
    {
        return unscaled ? Time.unscaledTime : Time.time;
    }
}
