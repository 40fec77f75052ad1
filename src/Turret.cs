/*
 * Fires a turret's barrels while its ship's fire button is held, with an optional clip and timed
 * reload. The ship assigns Ship and calls LookUpdate each frame. LateUpdate reads input only
 * during gameplay, and only when the ship has no LAZOR or its LAZOR collider is on. The ShotWait
 * coroutine limits how often it fires. A reload starts when the clip runs out or when a partly
 * used clip sits idle.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class Turret : MonoBehaviour {

    public SpriteRenderer Sprite;
    public SpriteRenderer[] BlinkSprites;

    public bool IsReloading { get; private set; }
    public TurretBarrel[] Barrels { get; private set; }

    [Header("Settings")]
    public float ShootInterval = 0.1f;
    public int ClipSize;
    public float ReloadTime;
    public bool LockAngle;
    public float LookOffset = 90;

    [Space]
    public IntEvent OnClipChanged;
    public FloatEvent OnReload;

    int _bulletsInClip;
    public int BulletsInClip {
        get { return _bulletsInClip; }
        private set {
            if (_bulletsInClip == value) { return; }
            _bulletsInClip = value;
            if (OnClipChanged != null)
            {
                OnClipChanged.Invoke(value);
            }
        }
    }
    /// <summary>
    /// A ClipSize of zero or less means unlimited ammo, so such a turret is never empty.
    /// </summary>
    public bool IsEmpty { get { return ClipSize > 0 && !(_bulletsInClip > 0); } }
    
    [HideInInspector]
    public ShipController Ship;

    Transform _transform;

    void Awake()
    {
        _transform = GetComponent<Transform>();
        RegisterBarrels();
    }

    void Start()
    {
        if (Ship == null)
        {
            Destroy(gameObject);
        }
        // Starts with a full clip. With unlimited ammo the count is 1, so Shoot's ammo check still
        // passes.
        BulletsInClip = Mathf.Max(1, ClipSize);
        if (OnReload != null)
        {
            OnReload.Invoke(0f);
        }
    }
    
    [ContextMenu("Register Barrels")]
    private void RegisterBarrels()
    {
        Barrels = GetComponentsInChildren<TurretBarrel>();
        foreach (var barrel in Barrels)
        {
            barrel.Turret = this;
        }
    }

    void LateUpdate()
    {
        // A turret without a ship is destroyed at the end of its first frame.
        if (!GameManager.S.GameplayEnabled || Ship == null) { return; }

        if (Ship.LAZOR == null || Ship.LAZOR.Collider.enabled)
        {
            GetInput();
        }
    }

    void GetInput()
    {
        bool fire = Ship.Input.GetButton(GameManager.S.FireAction);
        // Firing is skipped while the linked ship's player also holds fire with a loaded turret.
        // If both hold it and both have ammo, neither turret shoots, and this frame falls through
        // to the reload check.
        if (fire && !GameManager.S.GetShip(Ship.LinkedShipId).WantsToFire)
        {
            Shoot();
            return;
        }
        // A part-empty clip reloads whenever the turret isn't shooting. An unlimited clip never
        // gets here, because 1 is not below a ClipSize of zero or less.
        if (!IsReloading && BulletsInClip < ClipSize)
        {
            Reload();
        }
    }


    public void LookUpdate()
    {
        if (LockAngle)
        {
            Utils.LookAtTarget(_transform, GameManager.S.GetShip(Ship.LinkedShipId).transform, LookOffset, -1);
        }
    }

    bool _canShoot = true;
    void Shoot()
    {
        if (!_canShoot)
        {
            return;
        }
        if (BulletsInClip <= 0)
        {
            return;
        }
        // _canShoot stays false until ShotWait's interval passes, so at most one volley fires per
        // ShootInterval. Each shot also cancels a reload in progress.
        _canShoot = false;
        StopReload();
        StopCoroutine("ShotWait");
        StartCoroutine("ShotWait");
    }

    IEnumerator ShotWait()
    {
        FireBarrels();
        yield return PoolManager.S.WFS(ShootInterval);
        _canShoot = true;
    }
    
    void FireBarrels()
    {
        if (ClipSize > 0)
        {
            // The last round starts a reload at once. Example: ClipSize 3 fires three volleys,
            // then reloads.
            BulletsInClip--;
            if (BulletsInClip <= 0)
            {
                Reload();
            }
        }

        foreach (var barrel in Barrels.Where(b => b != null))
        {
            barrel.Shoot();
        }
    }

    void Reload()
    {
        if (ClipSize <= 0) { return; }
        // A ReloadTime of zero or less refills the clip instantly.
        if (ReloadTime <= 0)
        {
            BulletsInClip = ClipSize;
            return;
        }
        StartCoroutine("DoReload");
    }

    void StopReload()
    {
        IsReloading = false;
        StopCoroutine("DoReload");
        if (OnReload != null)
        {
            OnReload.Invoke(0f);
        }
    }

    IEnumerator DoReload()
    {
        IsReloading = true;
        float endTime = TimeManager.GetTime() + ReloadTime;
        while (TimeManager.GetTime() < endTime)
        {
            if (OnReload != null)
            {
                // Reports the fraction of reload left. Example: ReloadTime 2 with 0.5 s gone
                // reports 0.75. Completion and StopReload both report 0.
                OnReload.Invoke(Mathf.Max(0, (endTime - TimeManager.GetTime()) / ReloadTime));
            }
            yield return null;
        }
        BulletsInClip = ClipSize;
        IsReloading = false;
        if (OnReload != null)
        {
            OnReload.Invoke(0f);
        }
    }
}
