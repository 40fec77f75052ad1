/*
 * Marks a pooled copy with the instance ID of its original.
 */
using UnityEngine;

public class PoolData : MonoBehaviour {
    public int PoolIndex;
}
