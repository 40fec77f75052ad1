/*
 * Keeps pools of cloned GameObjects keyed by the instance ID of the original component, each pool
 * parented under its own container transform. GetPooledInstance builds a pool on first request,
 * then draws an instance, activates it and sends the init message. ReservePool builds or grows a
 * pool ahead of time, and ReclaimAll deactivates every copy in one pool. The pool and wait caches
 * are static, so every PoolManager shares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PoolManager : Singleton<PoolManager> {
	/// <summary>
	/// An empty or null value skips the message; DontRequireReceiver avoids errors on objects that
	/// lack the method.
	/// </summary>
	public string InitSendMessage = "PoolInit";//message sent to remote object when spawning

	private Transform _transform;

	/// <summary>
	/// The key is the GetInstanceID of the component passed as original, so a Transform and another
	/// component of the same prefab give separate pools.
	/// </summary>
	private static Dictionary<int, Pool<GameObject>> _poolDictionary = new Dictionary<int, Pool<GameObject>>();
	private static Dictionary<int, Transform> _poolContainers = new Dictionary<int, Transform>();

	private static Dictionary<float, WaitForSeconds> _waiting = new Dictionary<float, WaitForSeconds>();
	private static List<WaitForUnscaledSeconds> _unscaledWaiting = new List<WaitForUnscaledSeconds >();

	//--------------------------------------------------------------------------------------------------

	protected override void Awake(){
		base.Awake();

		_transform = GetComponent<Transform>();
	}

	public void ReservePool<T>(T original, int capacity, bool addPoolData = false, Transform container = null) where T : Component{
		// Example: a pool whose GetCount is 4 returns early for capacity 3, but for capacity 6 it
		// goes on to pool.Create(6).
		int index = original.GetInstanceID();
		Pool<GameObject> pool;

		//we already have a pool with this prefab
		if(_poolDictionary.TryGetValue(index, out pool) && pool.GetCount() >= capacity) return;
		
		//first instantiation
		if(pool == null){
			pool = new Pool<GameObject>(() => CreateCopy(original, addPoolData), InUse, capacity, true);
			_poolDictionary.Add(index, pool);
			// The container must be registered before pool.Create, because CreateCopy looks it up
			// by this same index.
			CreateContainer(index, container);
		}
		pool.Create(capacity);
	}

	public void ReclaimAll(int index){
		Pool<GameObject> pool;
		
		if(_poolDictionary.TryGetValue(index, out pool)){
			pool.ForEach((GameObject go) => {go.SetActive(false);});
		}
	}

	public GameObject GetPooledInstanceGO(GameObject original, int defaultCapacity = 1, bool expandable = true, bool setActive = true, bool addPoolData = false, Transform container = null){
		var instance = GetPooledInstance(original.transform, defaultCapacity, expandable, setActive, addPoolData, container);
		return instance == null ? null : instance.gameObject;
	}
	
	public T GetPooledInstance<T>(T original, int defaultCapacity = 1, bool expandable = true, bool setActive = true, bool addPoolData = false, Transform container = null) where T : Component{
		//instance id of the original is the pool key
		int index = original.GetInstanceID();
		
		//create pool if one doesnt already exists
		Pool<GameObject> pool;
		if(!_poolDictionary.TryGetValue(index, out pool)){
			// defaultCapacity and expandable only apply when the pool is first built; later calls
			// with other values reuse the existing pool unchanged.
			pool = new Pool<GameObject>(() => CreateCopy(original, addPoolData), InUse, defaultCapacity, expandable);
			_poolDictionary.Add(index, pool);
			CreateContainer(index, container);

			//create pool
			pool.Create(defaultCapacity);
		}
		
		//get instance from pool, none when a pool that can't grow is all in use
		GameObject instance = pool.GetInstance();
		if(instance == null) return null;
		
		//handle spawns
		if(setActive) instance.SetActive(true);
		if(!String.IsNullOrEmpty(InitSendMessage)) instance.SendMessage(InitSendMessage, SendMessageOptions.DontRequireReceiver);
		
		return instance.GetComponent<T>();
	}

	//-----------------------------------------------------------------------CHECKS/CREATIONS

	GameObject CreateCopy(Component original, bool addPoolData = false){
		GameObject copy = Utils.Clone(original.gameObject);

		if(addPoolData) copy.AddComponent<PoolData>().PoolIndex = original.GetInstanceID();

		copy.gameObject.SetActive(false);
		// Passing false keeps the copy's local position, rotation and scale under the container;
		// the indexer throws if no container exists for this index.
		copy.transform.SetParent(_poolContainers[original.GetInstanceID()], false);

		return copy;
	}

	bool InUse(GameObject go){
		return go.activeInHierarchy;
	}

	void CreateContainer(int index, Transform parent = null){
		GameObject go = new GameObject();
		// A RectTransform parent gets a container with a RectTransform to match it; otherwise the
		// default Transform is used.
		Transform transform = (parent as RectTransform == null) ? go.GetComponent<Transform>() : go.AddComponent<RectTransform>();
		transform.SetParent((parent == null) ? _transform : parent, false);

		_poolContainers.Add(index, transform);
	}

    //-----------------------------------------------------------------------UTILITY

    // caches WaitForSeconds globally so its not continuosly recreated
    public WaitForSeconds WFS(float time){
		// Zero or negative time returns null, which a coroutine yielding it treats as a one-frame
		// wait.
		if(time <= 0) return null;
		WaitForSeconds yield;
		if(!_waiting.TryGetValue(time, out yield)){
			yield = new WaitForSeconds(time);
			_waiting.Add(time, yield);
		}
		return yield;
	}

	// caches WaitForUnscaledSeconds globally so it isnt continuosly recreated
	public WaitForUnscaledSeconds WFUS(float time){
		if(time <= 0) return null;
		// Reuses the first cached entry whose working flag is false, re-initialized with the new
		// time; a new one is added only when every entry is working.
		var yield = _unscaledWaiting.FirstOrDefault(s => !s.working);

		if(yield != null){
			yield.Init(time);
		}else{
			yield = new WaitForUnscaledSeconds(time);
			_unscaledWaiting.Add(yield);
		}
		return yield;
	}

}
