/*
 * Lets pooled objects run inspector-assigned callbacks: OnInit from PoolInit, and OnDisable just
 * before Disable deactivates the GameObject.
 */
using UnityEngine;
using UnityEngine.Events;

public class PoolElement : MonoBehaviour
{
    public UnityEvent OnInit;
    public UnityEvent OnDisable;

    void PoolInit()
    {
        if (OnInit != null)
            OnInit.Invoke();
    }

    public void Disable()
    {
        if (OnDisable != null)
            OnDisable.Invoke();
        gameObject.SetActive(false);
    }
}
