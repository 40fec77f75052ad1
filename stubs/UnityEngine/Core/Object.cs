// Stand-in for the Unity engine (UnityEngine): Object (ids, names, Unity's null rule, Instantiate, Destroy, Find) and ScriptableObject. Not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int _lastId;
        readonly int _id = ++_lastId;
        internal string _name = "";
        internal bool destroyed;

        /// <summary>A component's name is its GameObject's name.</summary>
        public string name
        {
            get => this is Component c ? c.gameObject._name : _name;
            set { if (this is Component c) c.gameObject._name = value; else _name = value; }
        }

        public int GetInstanceID() => _id;

        /// <summary>Unity's rule: a destroyed object equals null and converts to false.</summary>
        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => _id;

        /// <summary>Copies the whole hierarchy into the scene (see Serialization).</summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Serialization.Instantiate(original);
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Scene.Destroy(obj, false);
        public static void DestroyImmediate(Object obj) => Scene.Destroy(obj, true);

        public static T FindObjectOfType<T>() where T : Object => Find<T>(false).FirstOrDefault();
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object => Find<T>(includeInactive).ToArray();

        /// <summary>Scene objects and their components, in creation order (prefabs are not in the scene).</summary>
        static IEnumerable<T> Find<T>(bool includeInactive) where T : Object =>
            Scene.Objects.Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var instance = (T)Activator.CreateInstance(typeof(T), true);
            Serialization.Init(instance);
            return instance;
        }
    }
}
