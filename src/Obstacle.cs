using System;
using System.Linq;

using UnityEngine;

/// <summary>
/// i mark obstacles as this.
/// </summary>
public class Obstacle : MonoBehaviour
{
    /// <summary>
    /// a struct for how much damage a tag deals and whether it rewards score
    /// </summary>
    [Serializable]
    public struct DamageTag
    {
        /// <summary>
        /// the tag
        /// </summary>
        [Tag]
        public string Tag;

        /// <summary>
        /// how much damage
        /// </summary>
        public int Damage;

        /// <summary>
        /// does this tag reward score if the hit killed it
        /// </summary>
        public bool RewardsScore;
    }

    /// <summary>
    /// the sprite
    /// </summary>
    public SpriteRenderer Sprite;

    /// <summary>
    /// how much the max hp it has
    /// </summary>
    public int MaxHp = 1;

    /// <summary>
    /// how much damage it deals
    /// </summary>
    public int Damage = 1;

    /// <summary>
    /// how much score is rewarded when hitter has the right tag and kills it
    /// </summary>
    public int Score = 1;

    /// <summary>
    /// the damages
    /// </summary>
    public DamageTag[] DmgTags;

    /// <summary>
    /// on die
    /// </summary>
    [Space]
    public ColliderEvent OnDie;

    /// <summary>
    /// on hp changed
    /// </summary>
    public IntEvent OnHpChanged;

    Transform _transform;
    Collider2D _collider;
    PoolData _poolData;
    int _hp;

    /// <summary>
    /// current hp
    /// </summary>
    public int Hp
    {
        get { return _hp; }
        private set
        {
            if (_hp == value) return;

            _hp = value;
            if (OnHpChanged != null)
                OnHpChanged.Invoke(value);
        }
    }
    /// <summary>
    /// index of the pool this came from, null if it is not pooled
    /// </summary>
    public int? PoolIndex
    {
        get { return _poolData == null ? (int?)null : _poolData.PoolIndex; }
    }

    void Awake()
    {
        _transform = GetComponent<Transform>();
        _collider = GetComponent<Collider2D>();
    }

    //unnecessary Start to let PoolData get its value before this method get called
    void Start()
    {
        _poolData = GetComponent<PoolData>();
        Hp = MaxHp;
    }

    //pool init to reset values
    void PoolInit()
    {
        if (_collider != null)
            _collider.enabled = true;

        Hp = MaxHp;
    }

    /// <summary>
    /// called when got hit by collider2d
    /// determines if hitter has such damage tag, if so, then spawns damage, kills itself if hp &lt;= 0 and rewards score if the tag does
    /// </summary>
    public void GetHit(Collider2D hitter)
    {
        if (hitter == null)
            return;

        // An empty DmgTags lets every hitter through to the lookup below, which then finds no entry
        // and deals no damage.
        if (DmgTags.Length != 0 && !DmgTags.Any(dt => hitter.CompareTag(dt.Tag))) return;
        // With several entries matching the tag, only the first one counts.
        var dt = DmgTags.FirstOrDefault(d => hitter.CompareTag(d.Tag));

        // Hp is never clamped, so it can go below zero and OnHpChanged then reports the negative
        // value.
        Hp -= dt.Damage;
        SpawnDamage(dt.Damage);

        // Score and death come only from the hit that takes Hp to zero or below.
        if (Hp > 0) return;
        if (dt.RewardsScore)
        {
            //tell the ship it killed a target
            var sr = hitter.GetComponent<ShipReference>();
            if (sr != null)
                sr.GetShip().TargetKilled(Score, PoolIndex);

            // A score of zero shows no floating number, but the ship is still told about the kill.
            if (Score != 0)
                SpawnScore(Score);
        }

        // A kill from a tag without RewardsScore still dies here, just without a reward.
        Kill(hitter);
    }
    /// <summary>
    /// kill it
    /// </summary>
    public void Kill(Collider2D hitter, bool shakeCamera = true)
    {
        if (shakeCamera)
            //shake camera
            Singleton<GameManager>.S.ShakeCamera(0.1f, Vector2.one * 0.1f);

        // Turning the collider off stops further hits; PoolInit turns it back on when the object
        // is reused.
        if (_collider != null)
            _collider.enabled = false;

        if (OnDie != null)
            OnDie.Invoke(hitter);
    }

    //spawn functions
    void SpawnDamage(int value)
    {
        Singleton<FloatingTextManager>.S.Create(value.ToString(), Color.white, _transform.position, 0.5f,
            5, new Vector2(UnityEngine.Random.Range(-1f, 1f), 1), true);
    }

    void SpawnScore(int value)
    {
        // The "+" is added only for positive values; negative values keep their own minus sign.
        Singleton<FloatingTextManager>.S.Create(string.Format("{1}{0}", value, value > 0 ? "+" : string.Empty),
            Color.yellow, _transform.position, 1, 5);
    }
}
