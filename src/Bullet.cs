/*
 * Moves a bullet in a straight line every frame and marks it with the tag, colour and hit prefab
 * of the barrel that fired it. When the object is created, Awake caches its transform. Fire must
 * then be called to set the owning barrel, tag, colour, optional hit prefab and heading. Until
 * Fire runs, Barrel is null and GetShip throws. After that, Update moves the bullet every frame
 * along its own up direction.
 */
using UnityEngine;

/// <summary>
/// This class is particularly responsible to 'fire'
/// and 'fly' the bullet as well as making another 
/// gameobject ('Hit'), if it hits a valid target.
/// </summary>
public class Bullet : ShipReference {

    /// <summary>
    /// Gets the barrel, which this bullet belongs to / from which it has been shot.
    /// </summary>
    /// <value>The barrel.</value>
    public TurretBarrel Barrel { get; private set; }

    public SpriteRenderer Image;           // The Bullets Visuals
    public float Speed = 10;               // The Bullets Flight-Speed

    private Transform _transform;

    /// <summary>
    /// Returns the Ship that this bullet belongs to (shot from).
    /// </summary>
    public override ShipController GetShip ()
    {
        // Depends on Fire having run, because Barrel is assigned only there.
        return Barrel.Turret.Ship;
    }

    private void Awake()
    {
        // Cache the bullet transform, since we
        // handle this independently from the rigidbody.
        _transform = GetComponent<Transform>();
    }

    /// <summary>
    /// Fires a bullet on the specified angle and owner/barrel.
    /// </summary>
    /// <param name="owner">The Barrel that the shoot comes from.</param>
    /// <param name="angle">The Angle AT which the bullet gets fired.</param>
    public void Fire(TurretBarrel owner, float angle)
    {
        Barrel = owner;                                // Set the owner of the bullet.
        tag = owner.BulletType.Tag;                    // Set the tag of this object, so other bullets can't hit it.
        Image.color = owner.BulletType.Color;          // Set the bullet color.
        Spawner spawner = GetComponent<Spawner>();
        // The Spawner is optional; without one, no hit prefab is assigned.
        if (spawner != null)
        {
            spawner.Prefab = owner.BulletType.HitPrefab;
        }
        // The rotation about Z sets the direction that Update moves along: angle 0 keeps up on +Y,
        // and 90 turns it to -X.
        _transform.localEulerAngles = new Vector3(0, 0, angle);               // Set the bullet angle.
    }

    private void Update()
    {
        // When the bullet exists, most certainly spawned from a turret, let it fly (translate forwards independent of rotation)
        _transform.Translate(_transform.up * Speed * TimeManager.GetDeltaTime(), Space.World);
    }
}
