/*
 * Object pool whose items come from the create callback; whether an item is free is decided only
 * by the inUse callback, so the pool never marks items itself. GetInstance fills the pool to
 * capacity on first use, returns the first free item, and when every item is busy either creates
 * and keeps a new one if expandable or returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Pool<T> where T : class
{
    List<T> _pool;
    Func<T> _create;
    Func<T, bool> _inUse;
    int _capacity;
    bool _expandable;
    bool _created;

    public Pool(Func<T> create, Func<T, bool> inUse, int capacity, bool expandable = true)
    {
        _pool = new List<T>();
        _create = create;
        _inUse = inUse;
        _capacity = capacity;
        _expandable = expandable;
    }

    public void Create(int capacity = -1)
    {
        if (capacity < 0)
            capacity = _capacity;
        // Create only tops up to the target: capacity 5 with 3 items adds 2, and a target at or
        // below the current count adds none.
        capacity = Mathf.Max(0, capacity - _pool.Count);
        for (int i = 0; i < capacity; ++i)
        {
            T instance = _create();
            _pool.Add(instance);
        }
        _created = true;
    }

    public T GetInstance()
    {
        if (!_created)
            Create(_capacity);

        T instance = _pool.FirstOrDefault(i => !_inUse(i));
        if (instance == null && _expandable)
        {
            instance = _create();
            _pool.Add(instance);
        }
        return instance;
    }

    public void ForEach(Action<T> action)
    {
        _pool.ForEach(action);
    }

    public int GetCount()
    {
        return _pool.Count;
    }

    public int GetAvailableCount()
    {
        return _pool.Count(po => !_inUse(po));
    }
}
