/*
 * Jitters the local rotation around a stored rest rotation while Active and eases it back once
 * inactive. While shaking, a new random target within plus or minus ShakeOffset per axis is chosen
 * each time the previous one is reached within SNAP_DISTANCE degrees and approached by slerp at
 * ShakeSpeed, or set directly every frame when ShakeSpeed is 0 or less. SetActive records the rest
 * rotation only when the object has settled, so restarting mid-return keeps the earlier rest.
 */
using UnityEngine;

public class RotateShaker : MonoBehaviour
{
    private const float SNAP_DISTANCE = 1f;
    private const float SMOOTH_SPEED = 5f;

    public float ShakeSpeed;
    public Vector3 ShakeOffset;
    public bool Active;
    public bool UseUnscaledTime;

    Transform _transform;
    Vector3 _localRot;
    Vector3 _targetRotation;
    bool _isInPlace = true;

    public bool IsShaking()
    {
        return Active || !_isInPlace;
    }

    void Awake()
    {
        _transform = GetComponent<Transform>();
        // SetActive returns early when Active is already set, so the rest rotation is stored here.
        _localRot = _transform.localEulerAngles;
        this.SetActive(Active);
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
        // Within 1 degree of rest it snaps exactly onto it and stops moving; otherwise the slerp
        // factor is speed times delta, e.g. the fallback 5 with delta 0.02 gives 0.1.
        _isInPlace = CanSnap(_localRot);
        _transform.localEulerAngles = _isInPlace ? _localRot : Quaternion.Slerp(_transform.localRotation, Quaternion.Euler(_localRot), (ShakeSpeed <= 0f ? SMOOTH_SPEED : ShakeSpeed) * TimeManager.GetDeltaTime(UseUnscaledTime)).eulerAngles;
    }

    void Shake()
    {
        if (ShakeSpeed <= 0f || CanSnap(_targetRotation))
            _targetRotation = _localRot + new Vector3(Random.Range(-ShakeOffset.x, ShakeOffset.x), Random.Range(-ShakeOffset.y, ShakeOffset.y), Random.Range(-ShakeOffset.z, ShakeOffset.z));
        _transform.localEulerAngles = ShakeSpeed <= 0f ? _targetRotation : Quaternion.Slerp(_transform.localRotation, Quaternion.Euler(_targetRotation), ShakeSpeed * TimeManager.GetDeltaTime(UseUnscaledTime)).eulerAngles;

        // Marks the object displaced so BackToPos runs after Active clears and IsShaking stays
        // true until it settles.
        _isInPlace = false;
    }

    bool CanSnap(Vector3 rotation)
    {
        // Quaternion.Angle returns degrees, so SNAP_DISTANCE is one degree.
        float angle = Quaternion.Angle(_transform.localRotation, Quaternion.Euler(rotation));
        return angle <= SNAP_DISTANCE;
    }

    public void SetActive(bool active)
    {
        if (Active == active) return;

        Active = active;
        if (!Active) return;

        if (_isInPlace)
        {
            _localRot = _transform.localEulerAngles;
        }
    }
}
