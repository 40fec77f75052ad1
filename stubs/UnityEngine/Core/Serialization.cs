// Stand-in for the Unity engine (UnityEngine): serialized fields (initial values, copies) and Object.Instantiate. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 10;
        static readonly Assembly Engine = typeof(Object).Assembly;

        static bool IsBase(Type t) => t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
            || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);

        /// <summary>Unity's serialized fields: public and not [NonSerialized], or [SerializeField]; not readonly; of a serializable type.</summary>
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            // [SerializeReference] is not recognised here. Unity serializes such fields by
            // reference, keeping nulls and subclass instances.
            for (var t = type; !IsBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                        yield return f;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
            if (IsList(t)) return Element(t.GetGenericArguments()[0]);
            return (t.IsValueType && t.Assembly == Engine) || Custom(t);
        }

        static bool Element(Type t) => !t.IsArray && !IsList(t) && Serializable(t);
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>A [Serializable] class or struct (UnityEvents and AnimationCurve included); not System types, delegates, enums.</summary>
        static bool Custom(Type t) => !t.IsAbstract && !t.IsEnum && !t.IsGenericTypeDefinition && !typeof(Delegate).IsAssignableFrom(t)
            && !(t.Namespace ?? "").StartsWith("System") && t.IsDefined(typeof(SerializableAttribute), false);

        static bool Deep(Type t) => Custom(t) && !(t.IsValueType && t.Assembly == Engine);

        static object New(Type t) => t.IsValueType || t.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        /// <summary>
        /// What the serializer leaves in a new object: null strings, arrays, lists and serializable
        /// classes become "", empty, new instances; serializable classes and structs are filled in turn.
        /// </summary>
        internal static void Init(object obj, int depth = 0)
        {
            foreach (var f in Fields(obj.GetType()))
            {
                var value = f.GetValue(obj);
                if (value == null) value = Fresh(f.FieldType, depth);
                else if (Deep(f.FieldType) && depth < MaxDepth) Init(value, depth + 1);
                else continue;
                if (value != null) f.SetValue(obj, value);
            }
        }

        static object Fresh(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return Activator.CreateInstance(t);
            if (t == typeof(AnimationCurve)) return new AnimationCurve();
            if (!Deep(t) || depth >= MaxDepth) return null;
            var value = New(t);
            Init(value, depth + 1);
            return value;
        }

        /// <summary>
        /// Objects inside the copied hierarchy map to their copies, others stay; arrays, lists,
        /// serializable classes and structs, AnimationCurves and UnityEvents are copied deeply.
        /// </summary>
        static object Copy(object value, Dictionary<object, object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object obj: return map.TryGetValue(obj, out var mapped) ? mapped : obj;
                case string _: return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(Copy(array.GetValue(i), map, depth), i);
                    return newArray;
                case AnimationCurve curve: return new AnimationCurve(curve.keys);
                case UnityEventBase unityEvent:
                    var newEvent = (UnityEventBase)New(value.GetType());
                    foreach (var call in unityEvent.persistent)
                        newEvent.persistent.Add(call.Target != null && map.TryGetValue(call.Target, out var target)
                            ? Delegate.CreateDelegate(call.GetType(), target, call.Method) : call);
                    return newEvent;
                case IList list when IsList(value.GetType()):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Copy(item, map, depth));
                    return newList;
            }
            if (!Deep(value.GetType()) || depth >= MaxDepth) return value;
            var copy = New(value.GetType());
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            foreach (var f in Fields(source.GetType())) f.SetValue(target, Copy(f.GetValue(source), map, depth));
        }

        /// <summary>
        /// Copies the original's whole hierarchy into the scene at its world place, without parent:
        /// new component instances, then their serialized fields; then Awake/OnEnable if active.
        /// Returns the copy of the original (GameObject or component).
        /// </summary>
        internal static Object Instantiate(Object original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                // A null original fails here with a NullReferenceException; Unity throws an
                // ArgumentException saying the object to instantiate is null.
                var clone = (Object)New(original.GetType());
                CopyFields(original, clone, map, 0);
                clone.name = original.name + "(Clone)";
                return clone;
            }
            var root = original as GameObject ?? ((Component)original).gameObject;
            var copy = CloneTree(root, null, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component source && !(source is Transform))
                {
                    // Fields are copied directly. Unity's Instantiate goes through serialization
                    // and calls OnBeforeSerialize and OnAfterDeserialize on
                    // ISerializationCallbackReceiver, which this stub never calls.
                    CopyFields(source, pair.Value, map, 0);
                    if (source is Behaviour behaviour) ((Behaviour)pair.Value).enabled = behaviour.enabled;
                }
            copy.name = root.name + "(Clone)";
            copy.transform.localPosition = root.transform.position;
            copy.transform.localRotation = root.transform.rotation;
            foreach (var go in map.Values.OfType<GameObject>())
            {
                go.isPrefab = false;
                Scene.Objects.Add(go);
            }
            Scene.Refresh(copy);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, true) { tag = source.tag };
            go.SetActive(source.activeSelf);
            if (source.transform is RectTransform) go.AddComponent<RectTransform>();
            Transform t = go.transform, from = source.transform;
            t.localPosition = from.localPosition;
            t.localRotation = from.localRotation;
            t.localScale = from.localScale;
            t._parent = parent;
            parent?.children.Add(t);
            map[source] = go;
            map[from] = t;
            foreach (var component in source.components)
                if (!(component is Transform))
                {
                    var newComponent = (Component)New(component.GetType());
                    newComponent.gameObject = go;
                    go.components.Add(newComponent);
                    map[component] = newComponent;
                }
            foreach (var child in from.children) CloneTree(child.gameObject, t, map);
            return go;
        }
    }
}
