using UnityEngine;

/// <summary>
/// What a barrel fires: the bullet prefab, the tag and colour the bullet gets, and what it leaves
/// behind on a hit.
/// </summary>
[CreateAssetMenu]
public class BulletType : ScriptableObject {
    public Bullet    BulletPrefab;
    [Tag]
    public string    Tag;
    public Color     Color = Color.white;
    public Transform HitPrefab;
}
