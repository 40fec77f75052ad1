// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour (coroutine API). Not the real engine.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        /// <summary>On a MonoBehaviour, switching it sends OnEnable/OnDisable (when its object is active).</summary>
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour behaviour) Scene.Refresh(behaviour);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Awake was sent; OnEnable was sent without a matching OnDisable; Start was sent.</summary>
        internal bool awoken, isOn, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);

        /// <summary>Starts the named method (private ones too); only these can be stopped by name.</summary>
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var method = Scene.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Coroutines.Start(this, (IEnumerator)method.Invoke(this, value == null ? null : new[] { value }), methodName);
        }

        public void StopCoroutine(string methodName) => Coroutines.Stop(this, methodName);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() => Coroutines.Stop(this, null);
    }
}
