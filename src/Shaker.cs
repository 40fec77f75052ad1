/*
 * Moves the local position around a rest position while Active and damps it back afterwards;
 * Shake(duration, intensity) turns shaking on and schedules StopShake to turn it off. A new random
 * target within plus or minus ShakeOffset is chosen each time the current one is within 0.01
 * units, then approached with SmoothDamp over 1/ShakeSpeed seconds, or set directly each frame
 * when ShakeSpeed is 0 or less. Positions are Vector2, so each write also sets local z to 0.
 * Disabling the component cancels the timer and snaps back to rest at once.
 */
using System;
using System.Collections;
using UnityEngine;

public class Shaker : MonoBehaviour
{
    private const float SNAP_DISTANCE = .01f;
    private const float SMOOTH_TIME = .25f;

    public float ShakeSpeed;
    public Vector2 ShakeOffset;
    public bool Active;
    public bool UseUnscaledTime;

    Transform _transform;
    Vector2 _localPos;
    Vector2 _targetPosition;
    Vector2 _vel;
    bool _isInPlace = true;

    public bool IsShaking()
    {
        return Active || !_isInPlace;
    }

    void Awake()
    {
        _transform = GetComponent<Transform>();
        // The rest position is also stored when the shaker starts inactive, for OnDisable.
        _localPos = _transform.localPosition;
        // force makes SetActive do its setup even though Active already holds this value, so a
        // shaker that starts active gets its velocity cleared.
        this.SetActive(Active, true);
    }

    void Update()
    {
        if(!Active)
            BackToPos();
        else
            Shake();
    }

    void BackToPos()
    {
        if (_isInPlace) return;
        _isInPlace = CanSnap(_localPos);
        // The smoothing time falls back to 0.25 s when ShakeSpeed is not positive; a ShakeSpeed of
        // 4 gives the same 0.25 s.
        _transform.localPosition = _isInPlace ? (Vector3)_localPos :
            Vector2.SmoothDamp(_transform.localPosition, _localPos, ref _vel, ShakeSpeed <= 0f ? SMOOTH_TIME : 1f / ShakeSpeed, Mathf.Infinity, TimeManager.GetDeltaTime(UseUnscaledTime));
    }

    void OnDisable()
    {
        // Stops a pending StopShake before restoring the rest position, so no timer fires after
        // the reset.
        this.StopAllCoroutines();

        this._transform.localPosition = _localPos;
        this._isInPlace = true;
        this.Active = false;
    }

    void Shake()
    {
        if (ShakeSpeed <= 0f || CanSnap(_targetPosition))
            _targetPosition = _localPos + new Vector2(UnityEngine.Random.Range(-ShakeOffset.x, ShakeOffset.x), UnityEngine.Random.Range(-ShakeOffset.y, ShakeOffset.y));
        _transform.localPosition = ShakeSpeed <= 0f ? _targetPosition :
            Vector2.SmoothDamp(_transform.localPosition, _targetPosition, ref _vel, 1f / ShakeSpeed,Mathf.Infinity, TimeManager.GetDeltaTime(UseUnscaledTime));

        _isInPlace = false;
    }

    bool CanSnap(Vector2 position)
    {
        // Comparing squared lengths against 0.01 squared avoids a square root.
        float sqrMag = Vector2.SqrMagnitude((Vector2)_transform.localPosition - position);
        return sqrMag <= SNAP_DISTANCE * SNAP_DISTANCE;
    }

    public void SetActive(bool active, bool force = false)
    {
        if (!force && Active == active) return;

        Active = active;
        if (!Active) return;

        if (_isInPlace)
            _localPos = _transform.localPosition;
        // Clearing the velocity keeps SmoothDamp from carrying momentum over from an earlier
        // return.
        _vel = Vector2.zero;
    }

    public void SetLocalPosition(Vector2 position)
    {
        _localPos = position;
        // Clearing _isInPlace makes an inactive shaker glide to the new rest point, and keeps
        // SetActive from overwriting it with the current position.
        _isInPlace = false;
    }

    public void Shake(float duration, Vector2? intensity = null)
    {
        // A null intensity keeps the current ShakeOffset.
        ShakeOffset = intensity ?? ShakeOffset;
        SetActive(true);
        // Restarting the named coroutine cancels any earlier timer, so a new call makes the shake
        // end after the new duration from now.
        StopCoroutine("StopShake");
        StartCoroutine("StopShake", duration);
    }

    IEnumerator StopShake(float duration)
    {
        if (UseUnscaledTime)
            yield return Singleton<PoolManager>.S.WFUS(duration);
        else
            yield return Singleton<PoolManager>.S.WFS(duration);
        SetActive(false);
    }
}
