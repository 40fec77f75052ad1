/*
 * Runs callbacks later through coroutines started on the shared Dispatcher instance: after a delay
 * in scaled or unscaled time, after a number of end-of-frame waits, every frame over a duration
 * with a 0 to 1 progress value, or once a predicate turns false or true. Each public method
 * returns the Coroutine handle, which callers can pass to Stop to cancel the callback. A null
 * action starts nothing and returns null.
 */
using System.Collections;
using UnityEngine;

public class Dispatcher : Singleton<Dispatcher>
{
    /// <summary>
    /// The same wait object is yielded by every NFA loop instead of allocating a new one each
    /// frame, since it carries no per-wait state.
    /// </summary>
    private static readonly WaitForEndOfFrame _wfeof = new WaitForEndOfFrame();

    public static Coroutine DelayedAction(System.Action action, float delay, bool unscaledTime = false)
    {
        if(action == null)
            return null;

        // A zero or negative delay runs the action at once, inside the call, and returns null, so
        // Stop has nothing to cancel.
        if(delay <= 0f)
        {
            action();
            return null;
        }

        return S.StartCoroutine(DA(action, delay, unscaledTime));
    }

    static IEnumerator DA(System.Action action, float delay, bool unscaledTime)
    {
        if (unscaledTime)
            yield return Singleton<PoolManager>.S.WFUS(delay);
        else
            yield return Singleton<PoolManager>.S.WFS(delay);
        action();
    }

    public static Coroutine NextFrameAction(System.Action action, int frames = 1)
    {
        if (action == null)
            return null;

        return S.StartCoroutine(NFA(action, frames));
    }

    static IEnumerator NFA(System.Action action, int frames)
    {
        // With frames at 0 or less the loop is skipped and the action runs during StartCoroutine
        // itself, before the call returns.
        for (int i = 0; i < frames; ++i)
            yield return _wfeof;
        action();
    }

    public static Coroutine LerpAction(System.Action<float> action, float time, bool unscaledTime = false)
    {
        if (action == null)
            return null;
        return S.StartCoroutine(SA(action, time, unscaledTime));
    }

    static IEnumerator SA(System.Action<float> action, float time, bool unscaledTime)
    {
        float t = 0f;
        while(t < time)
        {
            t += TimeManager.GetDeltaTime(unscaledTime);
            // Progress is elapsed time over total, capped at 1: with time 0.5 and steps of 0.2 the
            // action gets 0.4, 0.8 and 1.
            action(Mathf.Min(time, t) / time);
            yield return null;
        }
        // The closing call always delivers exactly 1, so after a capped step the action sees 1
        // twice; a time of 0 or less skips the loop and only this call happens.
        action(1f);
    }

    public static Coroutine WaitWhile(System.Action action, System.Func<bool> predicate)
    {
        if (action == null)
            return null;

        return S.StartCoroutine(WW(action, predicate));
    }

    static IEnumerator WW(System.Action action, System.Func<bool> predicate)
    {
        yield return new WaitWhile(predicate);
        action();
    }

    public static Coroutine WaitUntil(System.Action action, System.Func<bool> predicate)
    {
        if (action == null)
            return null;

        return S.StartCoroutine(WU(action, predicate));
    }

    static IEnumerator WU(System.Action action, System.Func<bool> predicate)
    {
        yield return new WaitUntil(predicate);
        action();
    }

    public static void Stop(Coroutine routine)
    {
        if (routine != null)
            S.StopCoroutine(routine);
    }

    void OnDisable()
    {
        // This cancels every callback still pending on this instance; handles held by callers then
        // refer to stopped routines.
        this.StopAllCoroutines();
    }
}
