/*
 * Drives one player's ship, where even and odd ids form linked pairs. Each frame it reads input
 * and moves the ship freely or as a damped offset around a fixed rubber-band anchor, then pushes
 * it apart from other ships, tethers it to its linked ship within the LAZOR length, clamps it
 * inside the move rect and turns it toward its partner. Enemy triggers queue damage that
 * LateUpdate applies once per frame, followed by a blink and invulnerability period. Hp, Score and
 * KillStreak raise their events on change, and score counts down toward periodic healing.
 * CreateTurrets must fill Turrets before the frame loop uses them.
 */
using UnityEngine;
using System.Collections;
using Rewired;
using System.Collections.Generic;
using System.Linq;

public class ShipController : ShipReference {

    /// <summary>
    /// Must be set before Start, which destroys the ship if it lies outside 0 to ShipCount-1.
    /// </summary>
    [HideInInspector]    public int ShipId = -1;
    [HideInInspector]    public string DisplayName;

    public bool SmashGrantsPoints;
    public SpriteRenderer ShipSprite;
    public Transform LookRotateTransform;
    int _hp;

    [Header("Settings")]
    public float MoveSpeed = 7.5f;

    public int MaxHp = 10;

    [Header("Turrets")]
    public Transform[] TurretSlots;
    public AnimationCurve BlinkAnimation;
    [Space]
    public Transform LazorAttachment;
    /// <summary>
    /// PullIn reads MaxLength and Elasticity from this every frame; a MaxLength of zero or less
    /// turns the tether off.
    /// </summary>
    [HideInInspector]    public LAZOR LAZOR;

    [Tooltip("Amount of points that need to be scored to heal for the 'HpPerPoints' value.")]
    public int PointsForHp = 100;
    [Tooltip("Amount of hp that is healed when the 'PointsForHp' value is scored.")]
    public int HpPerPoints = 10;
    int _score;
    /// <summary>
    /// Points still needed before the next heal; every score gain lowers it by the amount gained.
    /// </summary>
    int _pointsTillHp;

    [Space]
    public Color MainColor = Color.white;
    public Color AltColor = Color.black;
    public float LookRotationOffset = -90;

    [Header("Events")]
    public IntEvent OnHpChange;
    public IntEvent OnScoreChange;
    public IntEvent OnHpGain;
    public IntEvent OnKillStreakChange;
    public BoolEvent OnHpCritical;

    [Header("Damage")]
    public float HitInvulnerability = 2f;
    public float BlinkAnimationMultiplier = 1f;

    [Header("Collision")]
    public float PushRadius = 1f;

    public Dictionary<int, int> TypeKillCounter = new Dictionary<int, int>();

    int _killStreak;
    Transform _transform;
    CircleCollider2D _collider;
    Vector2 _colliderSize;
    Vector2 _moveVelocity;
    AudioSource _audioSource;
    /// <summary>
    /// Stays false until the end of Start, so setting Hp to MaxHp there spawns no "Health UP!"
    /// text.
    /// </summary>
    bool _enableTextSpawning;
    Vector2 _movement;
    bool _isPulled;
    /// <summary>
    /// Largest damage queued this frame; several obstacles touching in one frame cost only the
    /// biggest one, applied once in LateUpdate.
    /// </summary>
    int _tickDamage;
    /// <summary>
    /// Ids of ships already pushed against this one this frame; both ships of a pair record each
    /// other, and LateUpdate clears it.
    /// </summary>
    HashSet<int> _pushedIDs = new HashSet<int>();
    /// <summary>
    /// Blink sprite colors saved by Blinker, indexed by turret then sprite; null while no blink is
    /// running.
    /// </summary>
    Color[][] _blinkColors;

    /// <summary>
    /// The link id of the ship linked to this ship.
    /// </summary>
    public int LinkedShipId
    {
        // Pairs 0 with 1, 2 with 3, and so on. An unset ShipId of -1 gives -2, because C#
        // remainder keeps the sign, and Look rejects that.
        get { return ShipId + (ShipId % 2 == 0 ? 1 : -1); }
    }

    public int Hp
    {
        get { return _hp; }
        set
        {
            // Values above MaxHp are capped, and an unchanged value returns before any event.
            // Example: Hp 8, MaxHp 10, Hp += 5 stores 10 with diff 2.
            value = Mathf.Min(value, MaxHp);
            if (_hp == value) { return; }
            int diff = value - _hp;
            _hp = value;
            // Any change that leaves Hp at zero or below calls Lose again.
            if (_hp <= 0)
            {
                GameManager.S.Lose(ShipId, "got destroyed!");
            }

            if (OnHpChange != null)
            {
                OnHpChange.Invoke(value);
            }

            if (OnHpCritical != null)
            {
                // Sent on every change, so listeners learn both when Hp falls to the critical
                // threshold and when it rises above it.
                OnHpCritical.Invoke(value <= GameManager.S.HpCritical);
            }

            if (diff > 0)
            {
                SpawnText("Health UP!", Color.yellow);
            }
        }
    }
    public int TimesHit { get; private set; }
    public int Score
    {
        get { return _score; }
        private set
        {
            // diff is the points gained, and the heal countdown drops by the same amount; a
            // PointsForHp of zero or less turns score healing off.
            int diff = value - _score;
            _score = value;
            if (PointsForHp > 0)
            {
                PointsTillHp -= diff;
            }
            if (OnScoreChange != null)
            {
                OnScoreChange.Invoke(value);
            }
        }
    }
    int PointsTillHp
    {
        get { return _pointsTillHp; }
        set
        {
            _pointsTillHp = value;
            // The recursive set refills once per PointsForHp crossed and heals on each way back.
            // Example: PointsForHp 100 with 100 left and 250 scored gives -150, then -50, then 50,
            // so it heals twice. At full Hp the countdown still refills, but no heal or event
            // happens.
            if (_pointsTillHp > 0) { return; }
            PointsTillHp += PointsForHp;
            if (Hp >= MaxHp) { return; }
            Hp += HpPerPoints;
            if (OnHpGain != null)
            {
                OnHpGain.Invoke(HpPerPoints);
            }
        }
    }
    public int MaxKillStreak { get; private set; }
    public int KillStreak
    {
        get { return _killStreak; }
        private set
        {
            _killStreak = value;
            // MaxKillStreak only grows, so resetting the streak to 0 keeps the best value.
            MaxKillStreak = Mathf.Max(value, MaxKillStreak);
            if (OnKillStreakChange != null)
            {
                OnKillStreakChange.Invoke(value);
            }
        }
    }
    public Turret[] Turrets { get; private set; }

    public Player Input { get; private set; }

    public bool WantsToFire
    {
        get
        {
            // Turret.GetInput checks this on the linked ship and skips its own shot while it is
            // true.
            return Input.GetButton(GameManager.S.FireAction) && Turrets.Any(t => !t.IsEmpty);
        }
    }

    void Awake()
    {
        _transform = GetComponent<Transform>();
        _collider = GetComponent<CircleCollider2D>();
        // Read once here; Clamp uses half of it as a margin so the whole collider stays inside the
        // move rect.
        _colliderSize = _collider.bounds.size;
        _audioSource = GetComponent<AudioSource>();
        // Sets the heal countdown before Start resets Score to 0, so the first heal needs a full
        // PointsForHp. A PointsForHp of zero or less leaves it untouched, as Score does.
        if (PointsForHp > 0)
        {
            PointsTillHp = PointsForHp;
        }
    }

    void Start()
    {
        if (ShipId < 0 || ShipId >= GameManager.S.ShipCount)
        {
            Destroy(gameObject);
            return;
        }
        // The ship starts on its rubber-band anchor when one exists for its id.
        if (ShipId < GameManager.S.RBPositions.Length)
        {
            _transform.position = GameManager.S.RBPositions[ShipId].position;
        }

        if (_audioSource != null)
        {
            // Linked ships get pitches 0.1 apart, with the even id higher.
            _audioSource.pitch += (ShipId % 2 == 0) ? 0.05f : -0.05f;
        }

        // These setters fire their events with the starting values, before text spawning is turned
        // on.
        Hp = MaxHp;
        Score = 0;
        KillStreak = 0;
        _enableTextSpawning = true;

        Input = ReInput.players.GetPlayer(ShipId);

        // Only odd ids clear their own controllers and pass the preceding even player and
        // themselves to LinkJoysticks.
        if (ShipId % 2 == 0) { return; }
        Input.controllers.ClearAllControllers();
        InputHandler.S.LinkJoysticks(ReInput.players.GetPlayer(ShipId - 1), Input);
    }

    public void CreateTurrets(Turret[] turretPrefabs)
    {
        // Extra prefabs or extra slots are ignored. Turrets stays null until this runs, yet
        // LateUpdate, SetEnabled and Blinker all loop over it.
        var turretCount = Mathf.Min(turretPrefabs.Length, TurretSlots.Length);
        Turrets = new Turret[turretCount];
        for (int i = 0; i < turretCount; i++)
        {
            var turret = turretPrefabs[i].Clone();
            // Parenting with worldPositionStays false and then zeroing the local position seats
            // the clone exactly on its slot.
            turret.transform.SetParent(TurretSlots[i], false);
            turret.transform.localPosition = Vector2.zero;
            turret.Ship = this;
            Turrets[i] = turret;
        }
    }

    public void SetColor(bool alt)
    {
        ShipSprite.color = alt ? AltColor : MainColor;
    }

    void Update()
    {
        // Input and movement run only during gameplay. Push, pull, clamp and look run every frame,
        // and clamping comes after push and pull so it corrects their moves too.
        if (GameManager.S.GameplayEnabled)
        {
            GetInput();
            if (GameManager.S.UseRubberBandMovement)
            {
                RubberBandMove();
            }
            else
            {
                Move();
            }
        }
        PushOut();
        PullIn();
        Clamp();
        Look();
    }

    void LateUpdate()
    {
        // TimesHit counts frames that took damage, not obstacles.
        if (_tickDamage != 0)
        {
            Hp -= _tickDamage;
            TimesHit++;
            _tickDamage = 0;
        }
        // These per-frame flags are reset only after every ship's Update has read them.
        _pushedIDs.Clear();
        _isPulled = false;

        // Turrets aim here, after all ships have moved this frame.
        foreach (var turret in Turrets)
        {
            turret.LookUpdate();
        }
    }

    public void SpawnText(string text, Color color)
    {
        if (_enableTextSpawning)
        {
            FloatingTextManager.S.Create(text, color, _transform.position);
        }
    }

    public void TargetKilled(int score, int? poolIndex)
    {
        Score += score;
        KillStreak++;

        // Kills without a pool index still add score and streak, but no per-type count.
        if (poolIndex == null) { return; }

        var index = poolIndex.Value;
        if (TypeKillCounter.ContainsKey(index))
        {
            TypeKillCounter[index]++;
        }
        else
        {
            TypeKillCounter.Add(index, 1);
        }
    }

    void GetInput()
    {
        _movement.x = Input.GetAxis(GameManager.S.HorizontalAction);
        // Vertical input is ignored unless vertical movement is allowed.
        _movement.y = GameManager.S.CanMoveVertical
            ? Input.GetAxis(GameManager.S.VerticalAction)
            : 0;
    }

    void Move()
    {
        // Scaled by delta time. Example: full stick at MoveSpeed 7.5 with a 0.02 s delta moves
        // 0.15 units; the input is cleared after use.
        _transform.Translate(_movement * MoveSpeed * TimeManager.GetDeltaTime(), Space.World);
        _movement = Vector2.zero;
    }

    void RubberBandMove()
    {
        // Eases toward the anchor plus stick input times RBMoveMultiplier; releasing the stick
        // lets the ship settle back on its anchor.
        _transform.position = Vector2.SmoothDamp(_transform.position,
            _movement * GameManager.S.RBMoveMultiplier + (Vector2)GameManager.S.RBPositions[ShipId].position,
            ref _moveVelocity, GameManager.S.RBSmoothTime, float.PositiveInfinity, TimeManager.GetDeltaTime());
    }

    void PushOut()
    {
        for (int i = 0; i < GameManager.S.ShipCount; i++)
        {
            if (i == ShipId) { continue; }
            if (_pushedIDs.Contains(i)) { continue; }
            var otherShip = GameManager.S.GetShip(i);

            var offset = _transform.position - otherShip._transform.position;
            var dist = offset.magnitude;

            var combinedRadius = PushRadius + otherShip.PushRadius;
            var diff = combinedRadius - dist;

            // diff is how far the two push radii overlap, and each ship moves along the
            // unnormalized offset scaled by half of it. Example: radii 1 and 1 at distance 1.5
            // give diff 0.5, so each ship moves 1.5 × 0.25 = 0.375.
            if (diff >= 0)
            {
                var offsetB = -offset;
                _transform.position += offset * diff * 0.5f;
                otherShip._transform.position += offsetB * diff * 0.5f;
            }

            // Both ships record the pair, so the other ship's own PushOut skips this one this
            // frame.
            _pushedIDs.Add(i);
            otherShip._pushedIDs.Add(ShipId);
        }
    }

    Vector2 _pullVel;
    void PullIn()
    {
        // The first ship of a pair to run pulls both ships and marks its partner as pulled, so
        // each pair is pulled once per frame.
        if (_isPulled || LAZOR.MaxLength <= 0) { return; }
        var otherShip = GameManager.S.GetShip(LinkedShipId);
        var offset = _transform.position - otherShip._transform.position;

        float maxSqLength = LAZOR.MaxLength * LAZOR.MaxLength;
        // Squared lengths avoid a square root while the ships are within range.
        if (offset.sqrMagnitude <= maxSqLength) { return; }

        // Half the excess length, pointing toward the partner. Example: MaxLength 4 at distance 6
        // sets each target 1 unit inward, reached gradually through Elasticity.
        var overlap = offset.normalized * (LAZOR.MaxLength - offset.magnitude) * 0.5f;
        
        _transform.position = Vector2.SmoothDamp(_transform.position, _transform.position + overlap, 
            ref _pullVel, LAZOR.Elasticity, float.PositiveInfinity, TimeManager.GetDeltaTime());
        otherShip._transform.position = Vector2.SmoothDamp(otherShip._transform.position, otherShip._transform.position - overlap, 
            ref otherShip._pullVel, LAZOR.Elasticity, float.PositiveInfinity, TimeManager.GetDeltaTime());
        otherShip._isPulled = true;
    }

    Vector2 _targetPos;
    Vector2 _clampVel;
    void Clamp()
    {
        _targetPos = _transform.position;
        // Clamps to the move rect, inset by half the collider size; y is clamped only when
        // vertical movement is allowed.
        _targetPos.x = Mathf.Clamp(_targetPos.x,
            GameManager.S.GetMoveRect().xMin + _colliderSize.x * 0.5f,
            GameManager.S.GetMoveRect().xMax - _colliderSize.x * 0.5f);
        if (GameManager.S.CanMoveVertical)
        {
            _targetPos.y = Mathf.Clamp(_targetPos.y,
                GameManager.S.GetMoveRect().yMin + _colliderSize.y * 0.5f,
                GameManager.S.GetMoveRect().yMax - _colliderSize.y * 0.5f);
        }

        // Damping toward the clamped target makes a ship pushed past an edge slide back over
        // WallSmoothTime instead of snapping.
        _transform.position = Vector2.SmoothDamp(_transform.position, _targetPos, ref _clampVel,
            GameManager.S.WallSmoothTime, float.PositiveInfinity, TimeManager.GetDeltaTime());
    }

    void Look()
    {
        if (LookRotateTransform == null) { return; }
        // Turning is skipped when the partner's id is outside the ship range, such as -2 for an
        // unset ship.
        if (LinkedShipId < 0 || LinkedShipId >= GameManager.S.ShipCount) { return; }
        var target = GameManager.S.GetShip(LinkedShipId)._transform;

        Utils.LookAtTarget(LookRotateTransform, target, LookRotationOffset, -1);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!GameManager.S.GameplayEnabled) { return; }

        if (!other.CompareTag("Enemy"))
        {
            return;
        }

        // An enemy-tagged collider needs an Obstacle component on the same object.
        GetHit(other.GetComponent<Obstacle>());
    }

    void GetHit(Obstacle obstacle)
    {
        // Keeps the largest damage among this frame's hits rather than adding them together.
        _tickDamage = Mathf.Max(_tickDamage, obstacle.Damage);
        obstacle.Kill(_collider, false);

        if (SmashGrantsPoints)
        {
            Score += obstacle.Score;
        }

        // With HitInvulnerability of zero or less, a hit only queues damage and optional score:
        // there is no blink, streak reset, shake or vibration.
        if (HitInvulnerability <= 0) { return; }

        // The collider stays off until Blinker ends. Restarting the coroutine by name makes a new
        // hit start the full window again.
        SetEnabled(false);
        StopCoroutine("Blinker");
        StartCoroutine("Blinker");
        KillStreak = 0;

        GameManager.S.ShakeCamera(0.5f, Vector2.one * 0.5f);

        VibrateController();
    }

    void VibrateController()
    {
        if (!GameManager.EnableVibration) { return; }

        var joystick = Input.controllers.GetController<Joystick>(0);
        if (joystick == null || !joystick.supportsVibration) { return; }

        // Maps the ship's x offset from the camera to the range 0 to 2. Example: at the camera's
        // x, loc is 1, giving 0.5 on each motor; a ship one VibrateDistanceMultiplier to the right
        // gives loc 2, so only the right motor runs.
        var loc = Mathf.Clamp(((_transform.position.x - GameManager.S.CamTransform.position.x) / GameManager.S.VibrateDistanceMultiplier) + 1f, 0, 2);
        var leftVibrate = Mathf.Lerp(1, 0, loc * 0.5f);
        var rightVibrate = Mathf.Lerp(0, 1, loc * 0.5f);

        joystick.SetVibration(leftVibrate, rightVibrate);

        // Vibration stops after 1 second through a delayed action.
        Dispatcher.DelayedAction(joystick.StopVibration, 1, true);
    }

    IEnumerator Blinker()
    {
        float startTime = TimeManager.GetTime();
        // The original sprite colors are saved first, so only alpha follows the curve and full
        // colors come back at the end. A hit that restarts the blink keeps the saved ones.
        Color[][] col = _blinkColors = _blinkColors ?? Turrets.Select(turret => turret.BlinkSprites.Select(bs => bs.color).ToArray()).ToArray();
        while (TimeManager.GetTime() < startTime + HitInvulnerability)
        {
            for (int i = 0; i < Turrets.Length; i++)
            {
                for (int u = 0; u < col[i].Length; u++)
                {
                    // Only alpha follows BlinkAnimation, sampled at elapsed time times
                    // BlinkAnimationMultiplier; RGB stays the saved color.
                    Turrets[i].BlinkSprites[u].color = new Color(col[i][u].r, col[i][u].g, col[i][u].b, BlinkAnimation.Evaluate((TimeManager.GetTime() - startTime) * BlinkAnimationMultiplier));
                }
            }
            yield return null;
        }

        for (int i = 0; i < Turrets.Length; i++)
        {
            var t = Turrets[i];
            for (int u = 0; u < t.BlinkSprites.Length; u++)
            {
                t.BlinkSprites[u].color = col[i][u];
            }
        }
        // Cleared so the next blink saves fresh colors.
        _blinkColors = null;

        SetEnabled(true);
    }

    void SetEnabled(bool value)
    {
        // Turning off the collider and turrets blocks hits and firing during invulnerability.
        _collider.enabled = value;
        SetTurretEnabled(value);

        if (_audioSource == null) { return; }
        // Looping starts while disabled; on re-enable, looping is only switched off, so the
        // current clip plays to its end.
        _audioSource.loop = !value;
        if (!value)
        {
            _audioSource.Play();
        }
    }

    public void SetTurretEnabled(bool isEnabled)
    {
        foreach (var turret in Turrets)
        {
            turret.enabled = isEnabled;
        }
    }

    public override ShipController GetShip()
    {
        return this;
    }
}
