using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows short pooled texts that float away from a point and go back to the pool when their time
/// is up.
/// </summary>
public class FloatingTextManager : Singleton<FloatingTextManager>
{
    /// <summary>
    /// Copies are pooled under this object, so it should sit in a world-space canvas.
    /// </summary>
    public Text TextPrefab;

    [Header("Defaults")]
    public float DefaultTime = 1f;
    public float DefaultSpeed = 2f;

    public void Create(string text, Color color, Vector3 position)
    {
        Create(text, color, position, DefaultTime, DefaultSpeed);
    }

    /// <summary>
    /// The text moves along direction (up when none is given) at speed units per second for time
    /// seconds. With arc, a downward pull brings it back to its starting height as time runs out.
    /// </summary>
    public void Create(string text, Color color, Vector3 position, float time, float speed, Vector2? direction = null, bool arc = false)
    {
        Text label = PoolManager.S.GetPooledInstance(TextPrefab, container: transform);
        label.transform.position = position;
        label.text = text;
        label.color = color;
        StartCoroutine(Float(label, time, (direction ?? Vector2.up).normalized * speed, arc));
    }

    IEnumerator Float(Text label, float time, Vector2 velocity, bool arc)
    {
        Vector3 start = label.transform.position;
        // Rises at velocity.y and is pulled down hard enough to be back at the start height at time.
        float gravity = arc ? 2f * velocity.y / time : 0f;
        for (float t = 0f; t < time; t += TimeManager.GetDeltaTime())
        {
            label.transform.position = start + (Vector3)(velocity * t + Vector2.down * (0.5f * gravity * t * t));
            yield return null;
        }
        label.gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts every text back in the pool and stops their movement.
    /// </summary>
    public void ReclaimAll()
    {
        StopAllCoroutines();
        PoolManager.S.ReclaimAll(TextPrefab.GetInstanceID());
    }
}
