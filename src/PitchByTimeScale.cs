/*
 * Keeps the AudioSource pitch at a base pitch times the TimeManager time scale, updating on each
 * OnTimeScaleChanged event while enabled and once whenever it is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PitchByTimeScale : MonoBehaviour
{
    AudioSource _source;
    float _originalPitch;

    void Awake()
    {
        _source = GetComponent<AudioSource>();
        _originalPitch = _source.pitch;
        // Subscribed for the component's whole lifetime; OnDestroy removes the listener.
        Singleton<TimeManager>.S.OnTimeScaleChanged.AddListener(SetNewPitch);
    }

    void OnDestroy()
    {
        if (Singleton<TimeManager>.S != null)
            Singleton<TimeManager>.S.OnTimeScaleChanged.RemoveListener(SetNewPitch);
    }

    void SetNewPitch(float value)
    {
        if (enabled)
            _source.pitch = _originalPitch * value;
    }

    void OnEnable()
    {
        // With a RandomPitch present, the pitch it rolled becomes the new base, so the random
        // value is scaled instead of replaced.
        if (GetComponent<RandomPitch>())
            _originalPitch = _source.pitch;
        SetNewPitch(TimeManager.timeScale);
    }
}
