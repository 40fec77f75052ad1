/*
 * Each frame pans the AudioSource by the object's horizontal offset from the GameManager camera,
 * divided by RangeMultiplier and clamped to -1..1.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PanBasedOnCenter : MonoBehaviour
{
    AudioSource _source;
    Transform _transform;
    public float RangeMultiplier = 10f;

    void Awake()
    {
        _source = GetComponent<AudioSource>();
        _transform = GetComponent<Transform>();
    }

    void Update()
    {
        // With the default 10, an object 5 units right of the camera pans 0.5.
        _source.panStereo = Mathf.Clamp((_transform.position.x - Singleton<GameManager>.S.CamTransform.position.x) / RangeMultiplier, -1f, 1f);
    }
}
