/*
 * Gives the AudioSource a new random pitch between MinValue and MaxValue each time the component
 * is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class RandomPitch : MonoBehaviour
{
    [Range(0f, 3f)]
    public float MinValue = .5f;
    [Range(0f, 3f)]
    public float MaxValue = 1.5f;

    void OnEnable()
    {
        GetComponent<AudioSource>().pitch = Random.Range(MinValue, MaxValue);
    }
}
