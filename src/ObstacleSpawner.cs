/*
 * Spawns random obstacles at a fixed interval along a horizontal strip. A coroutine picks a random
 * prefab from SpawnList, takes it from the pool or clones it, and retries until it gets an
 * instance. It then places the instance at a random offset from the spawner's position.
 * ReclaimSpawned returns pooled instances, keyed by each prefab's instance ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObstacleSpawner : MonoBehaviour {
	public Obstacle[] SpawnList;
	
	Transform _transform;
	
	public float SpawnWidth = 5;
	
	public bool ScaleWithMoveArea = true;
	
	public float Width {
		get {
			// The rect is requested with true outside play mode, so the width also resolves in the
			// editor.
			return ScaleWithMoveArea ? GameManager.S.GetMoveRect (!Application.isPlaying).width : SpawnWidth;
		}
	}
	
	void Awake () {
		_transform = GetComponent<Transform> ();
	}
	
	public float SpawnInterval = .5f;
	
	public bool IsActive = true;
	
	public bool UsePooling = true;
	
	void Start () {
		// Started on Dispatcher, so the coroutine's lifetime is tied to that object, not this one.
		Dispatcher.S.StartCoroutine (SpawnRoutine ());
	}
	
	IEnumerator SpawnRoutine () {
		while (true) {
			yield return new WaitWhile (() => !IsActive);
			Obstacle clone;
			do {
				int rndIndex = Random.Range (0, SpawnList.Length);
				clone = UsePooling ? PoolManager.S.GetPooledInstance<Obstacle> (SpawnList[rndIndex], addPoolData: true) : SpawnList[rndIndex].Clone ();
			} while (clone == null);
			Vector3 centerPos = _transform.position;
			// With SpawnWidth 5 and ScaleWithMoveArea off, obstacles land between 0 and 5 units
			// right of this shifted x.
			centerPos.x += GameManager.S.GetMoveRect (false).x;
			clone.transform.position = centerPos + Vector3.right * Random.Range (0, Width);
			yield return PoolManager.S.WFS (SpawnInterval);
		}
	}
	
	[ContextMenu ("ReclaimSpawned")]
	public void ReclaimSpawned () {
		foreach (Obstacle item in SpawnList) {
			PoolManager.S.ReclaimAll (item.GetInstanceID ());
		}
	}
}
