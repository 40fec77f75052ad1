// Stand-in for the Unity engine (UnityEngine): the running scene, message dispatch, activation, frame loop and Destroy. Not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scene
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<GameObject> Prefabs = new List<GameObject>();
        internal static bool focusPending = true;
        static readonly List<Object> PendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The most derived method of that name and parameter count, private ones and base classes' included.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (Methods.TryGetValue(key, out var method)) return method;
            for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameters);
            return Methods[key] = method;
        }

        /// <summary>Calls the message if the behaviour has it; exceptions are logged. False without a receiver.</summary>
        internal static bool Send(MonoBehaviour behaviour, string name, params object[] args)
        {
            var method = FindMethod(behaviour.GetType(), name, args.Length);
            if (method == null) return false;
            // The return value is dropped. A Start that returns IEnumerator therefore never runs
            // its body here, whereas Unity runs such a Start as a coroutine.
            try { method.Invoke(behaviour, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            catch (Exception e) { Report(e); }
            return true;
        }

        internal static bool SendMessage(GameObject go, string name)
        {
            if (!go.activeInHierarchy) return false;
            bool received = false;
            foreach (var component in go.components.ToArray())
                if (component is MonoBehaviour behaviour && !behaviour.destroyed) received |= Send(behaviour, name);
            return received;
        }

        internal static void Report(Exception e)
        {
            Console.Error.WriteLine(e);
            EngineHost.Errors.Add(e);
        }

        /// <summary>Brings the behaviours of go and its children in line with their activation.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go.isPrefab || go.destroyed) return;
            foreach (var component in go.components.ToArray())
                if (component is MonoBehaviour behaviour) Refresh(behaviour);
            foreach (var child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        /// <summary>
        /// Awake once, when its object is first active; OnEnable when it becomes active and enabled,
        /// OnDisable on the reverse. Deactivation ends its coroutines.
        /// </summary>
        internal static void Refresh(MonoBehaviour behaviour)
        {
            var go = behaviour.gameObject;
            if (behaviour.destroyed || go.isPrefab) return;
            if (go.activeInHierarchy && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            bool on = go.activeInHierarchy && behaviour.enabled && !behaviour.destroyed;
            if (on && !behaviour.isOn)
            {
                behaviour.isOn = true;
                Send(behaviour, "OnEnable");
            }
            else if (!on && behaviour.isOn)
            {
                behaviour.isOn = false;
                Send(behaviour, "OnDisable");
            }
            if (!go.activeInHierarchy) Coroutines.Stop(behaviour, null);
        }

        static List<MonoBehaviour> Behaviours() =>
            Objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        internal static void SendToActive(string name, params object[] args)
        {
            foreach (var behaviour in Behaviours())
                if (behaviour.isOn) Send(behaviour, name, args);
        }

        static void SendToStarted(string name)
        {
            foreach (var behaviour in Behaviours())
                if (behaviour.isOn && behaviour.started) Send(behaviour, name);
        }

        internal static void Frame()
        {
            Time.Advance();
            if (focusPending)
            {
                focusPending = false;
                SendToActive("OnApplicationFocus", true);
            }
            // No FixedUpdate is ever sent in this frame loop; Unity calls it on its fixed timestep
            // before the physics step.
            Colliders.Step();
            foreach (var behaviour in Behaviours())
                if (behaviour.isOn && !behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            SendToStarted("Update");
            Coroutines.Run(false);
            SendToStarted("LateUpdate");
            EngineHost.GuiLines.Clear();
            // OnGUI is called once per frame here; Unity calls it several times per frame, once
            // per GUI event such as Layout and Repaint.
            SendToStarted("OnGUI");
            Coroutines.Run(true);
            while (PendingDestroy.Count > 0)
            {
                var pending = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (var obj in pending) Destroy(obj, true);
            }
        }

        internal static void Destroy(Object obj, bool now)
        {
            if (obj is null || obj.destroyed) return;
            if (!now)
            {
                if (!PendingDestroy.Contains(obj)) PendingDestroy.Add(obj);
            }
            else if (obj is GameObject go) DestroyTree(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component component)
            {
                Kill(component);
                component.gameObject.components.Remove(component);
            }
            else obj.destroyed = true;
        }

        /// <summary>OnDisable then OnDestroy for the object and its children; the whole tree becomes null.</summary>
        static void DestroyTree(GameObject root)
        {
            var tree = new List<GameObject>();
            void Walk(GameObject g) { tree.Add(g); foreach (var child in g.transform.children) Walk(child.gameObject); }
            Walk(root);
            foreach (var go in tree)
                foreach (var component in go.components.ToArray()) Kill(component, true, false);
            foreach (var go in tree)
                foreach (var component in go.components.ToArray()) Kill(component, false, true);
            foreach (var go in tree)
            {
                go.destroyed = true;
                Objects.Remove(go);
                Prefabs.Remove(go);
            }
            root.transform._parent?.children.Remove(root.transform);
        }

        /// <summary>OnDisable (and the end of its coroutines), then OnDestroy; a hierarchy does all of the first step first.</summary>
        static void Kill(Component component, bool disable = true, bool destroy = true)
        {
            var behaviour = component as MonoBehaviour;
            if (disable && behaviour != null)
            {
                if (behaviour.isOn)
                {
                    behaviour.isOn = false;
                    Send(behaviour, "OnDisable");
                }
                Coroutines.Stop(behaviour, null);
            }
            if (!destroy) return;
            if (behaviour != null && behaviour.awoken) Send(behaviour, "OnDestroy");
            component.destroyed = true;
        }

        /// <summary>Destroys every scene object (with messages) and prefab, and resets the clock.</summary>
        internal static void Reset()
        {
            foreach (var go in Objects.Concat(Prefabs).Where(g => g.transform.parent is null).ToArray())
                if (!go.destroyed) DestroyTree(go);
            foreach (var go in Objects.Concat(Prefabs)) go.destroyed = true;
            Objects.Clear();
            Prefabs.Clear();
            PendingDestroy.Clear();
            Coroutines.All.Clear();
            Colliders.Contacts.Clear();
            Time.Reset();
            focusPending = true;
        }
    }
}
