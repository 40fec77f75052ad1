// Stand-in for the Unity engine (UnityEngine): GameObject (components, tag, activation, messages). Not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>Prefabs (and copies still being built) live outside the scene and get no messages.</summary>
        internal bool isPrefab;
        bool _activeSelf = true;

        /// <summary>
        /// Any string is accepted, and CompareTag only compares the text. Unity throws when an
        /// undefined tag is assigned and logs an error when CompareTag is given one.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool prefab)
        {
            _name = name;
            isPrefab = prefab;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (!prefab) Scene.Objects.Add(this);
        }

        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => !isPrefab && !destroyed && _activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Scene.Refresh(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !(isPrefab ? _activeSelf : activeInHierarchy)) return;
            found.AddRange(components.OfType<T>());
            foreach (var child in transform.children) child.gameObject.Collect(found, includeInactive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Serialized fields start as the serializer leaves them; an active scene object's new
        /// MonoBehaviour gets Awake and OnEnable before this returns. A RectTransform replaces the Transform.
        /// </summary>
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return transform as RectTransform ?? ReplaceTransform(new RectTransform());
            // The type is simply created and attached. Unlike Unity, no [RequireComponent]
            // dependencies are added and [DisallowMultipleComponent] is not checked.
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            Serialization.Init(component);
            if (component is MonoBehaviour behaviour) Scene.Refresh(behaviour);
            return component;
        }

        Transform ReplaceTransform(Transform t)
        {
            var old = transform;
            t.gameObject = this;
            t.localPosition = old.localPosition;
            t.localRotation = old.localRotation;
            t.localScale = old.localScale;
            t._parent = old._parent;
            if (!(t._parent is null)) t._parent.children[t._parent.children.IndexOf(old)] = t;
            foreach (var child in old.children) { child._parent = t; t.children.Add(child); }
            components[0] = transform = t;
            old.destroyed = true;
            return t;
        }

        /// <summary>Calls the method on every MonoBehaviour of this object, if it is active.</summary>
        public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Scene.SendMessage(this, methodName) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>Like SendMessage, on this object and all its active children.</summary>
        public void BroadcastMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Broadcast(methodName) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        bool Broadcast(string methodName)
        {
            bool received = Scene.SendMessage(this, methodName);
            foreach (var child in transform.children.ToArray()) received |= child.gameObject.Broadcast(methodName);
            return received;
        }
    }
}
