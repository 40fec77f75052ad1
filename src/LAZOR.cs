/*
 * Draws a beam from one ship's attachment point to the next ship's, refitting its position,
 * rotation and size every LateUpdate. Its length equals the distance between the ships, and it
 * gets thinner as they move apart. When an enemy-tagged collider touches it during gameplay, the
 * collider switches off and the hit sound loops. A blink coroutine then runs for
 * HitInvulnerability seconds before both are restored.
 */
using UnityEngine;
using System.Collections;

public class LAZOR : MonoBehaviour
{
    private const float MAX_FAT = 5f;

    [Header("Settings")]
    public float HitInvulnerability = 2f;
    public float MaxLength = 5f;
    [Range(0f, 1f)]
    public float Elasticity = 0.1f;
    public float BlinkAnimationMultiplier = 1f;

    [Tag(false)]
    public string EnemyTag = "Enemy";

    [Header("Fatness")]
    public float MinDist = 1f;
    public float MaxDist = 5f;
    public float FatnessFactor = 2f;

    [Space]
    public AnimationCurve BlinkAnimation;
    public SpriteRenderer BlinkSprite;

    [HideInInspector]
    public int ShipStartIndex = 0;

    private Transform _transform;
    private AudioSource _audioSource;
    private ShipController _shipA;
    private ShipController _shipB;
    private Color? _blinkColor;

    public BoxCollider2D Collider { get; private set; }

    void Awake()
    {
        _transform = GetComponent<Transform>();
        Collider = GetComponent<BoxCollider2D> ();
        _audioSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        // ShipStartIndex selects the pair: with 0, the beam joins ship 0 to ship 1.
        _shipA = Singleton<GameManager>.S.GetShip(ShipStartIndex);
        _shipB = Singleton<GameManager>.S.GetShip(ShipStartIndex + 1);
        _transform.SetParent(Singleton<GameManager>.S.ShipContainer);
    }

    void LateUpdate()
    {
        Position();
        Rotate();
        Scale();
    }

    private void Position()
    {
        if (_shipA != null)
        {
            _transform.position = _shipA.LazorAttachment.position;
        }
    }

    private void Rotate()
    {
        if (_shipB != null)
        {
            _transform.LookAtTarget(_shipB.LazorAttachment, 0f, -1f);
        }
    }

    private void Scale()
    {
        if (_shipA == null) return;
        if (_shipB == null) return;

        var dist = Vector2.Distance(_shipA.LazorAttachment.position, _shipB.LazorAttachment.position);

        // A non-positive MaxLength falls back to MAX_FAT. Min and max keep the clamp range
        // ordered, whichever of the two values is larger.
        var minValue = Mathf.Min(MinDist, MaxLength <= 0f ? MAX_FAT : MaxLength);
        var maxValue = Mathf.Max(MinDist, MaxLength <= 0f ? MAX_FAT : MaxLength);
        // With the defaults (MinDist 1, MaxLength 5, FatnessFactor 2), a distance of 2 gives rel
        // 0.5 and thickness 1. A distance of 0.5 clamps to 1, giving thickness 2, and 10 clamps to
        // 5, giving 0.4. The 0.01 floor keeps the divisor above zero.
        var rel = minValue / Mathf.Max(Mathf.Clamp(dist, minValue, maxValue), 0.01f);
        var fat = rel * FatnessFactor;

        _transform.localScale = new Vector3(dist, fat, 1f);
        // Shifting the box by half its width makes it start at the pivot and extend only along
        // positive local x.
        Collider.offset = new Vector2(Collider.size.x * 0.5f, 0f);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!Singleton<GameManager>.S.GameplayEnabled)
            return;

        if (!other.CompareTag(EnemyTag))
            return;

        if (HitInvulnerability <= 0f)
            return;

        SetEnabled(false);
        // Stopping by name first restarts the blink timer on a repeat hit instead of running two
        // blinkers at once.
        StopCoroutine("Blinker");
        StartCoroutine("Blinker");
    }

    private IEnumerator Blinker()
    {
        float startTime = TimeManager.GetTime();
        // A hit that restarts the blink keeps the colour saved by the first one.
        if (_blinkColor == null)
            _blinkColor = BlinkSprite.color;
        Color col = _blinkColor.Value;

        while (TimeManager.GetTime() < startTime + HitInvulnerability)
        {
            BlinkSprite.color = new Color(col.r, col.g, col.b, BlinkAnimation.Evaluate((TimeManager.GetTime() - startTime) * BlinkAnimationMultiplier));
            yield return null;
        }

        BlinkSprite.color = col;
        _blinkColor = null;
        SetEnabled(true);
    }

    private void SetEnabled(bool value)
    {
        Collider.enabled = value;

        if (_audioSource == null)
            return;

        // The clip loops while the beam is disabled; on re-enable, looping stops, so the current
        // pass plays out and ends.
        _audioSource.loop = !value;
        if (!value) _audioSource.Play();
    }
}
