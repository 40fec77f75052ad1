/*
 * Instantiates Prefab, from the PoolManager or as a plain clone, on Awake when SpawnOnAwake is
 * set, on Spawn, or from ConditionalSpawn when a collider's tag matches. Attach parents the copy
 * under this object; otherwise it is moved to this object's position.
 */
using System.Linq;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public Transform Prefab;
    public bool SpawnOnAwake;
    public bool Attach;
    [Tag(false)]
    public string[] Tags;
    public bool UsePooling = true;

    void Awake()
    {
        if (SpawnOnAwake)
            Spawn();
    }

    public void ConditionalSpawn(Collider2D other)
    {
        if (other == null)
            return;

        // An empty Tags array accepts every collider.
        if (Tags.Length == 0 || Tags.Contains(other.tag))
            Spawn();
    }

    public void Spawn()
    {
        Transform clone = UsePooling ? Singleton<PoolManager>.S.GetPooledInstance<Transform>(Prefab, 1, true, true, false, null) : Prefab.Clone();
        if (Attach)
            clone.SetParent(GetComponent<Transform>());
        else
            clone.position = transform.position;
    }
}
