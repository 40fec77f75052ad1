/*
 * Gives each subclass T a static S accessor: Awake records the instance, and before that S
 * searches the scene with FindObjectOfType and caches the result. Static fields are separate per
 * closed generic type, so each T has its own instance and WillQuit flag.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    public static bool WillQuit;

    static T _s;
    public static T S
    {
        get
        {
            if (_s == null)
            {
                _s = FindObjectOfType<T>();
                return _s;
            }

            return _s;
        }
    }

    protected virtual void Awake()
    {
        _s = (T)this;
    }

    protected virtual void OnApplicationQuit()
    {
        WillQuit = true;
    }
}
