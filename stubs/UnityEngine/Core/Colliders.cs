// Stand-in for the Unity engine (UnityEngine): 2D trigger colliders (circle, box) and OnTriggerEnter2D detection. Not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        /// <summary>The world-space axis-aligned box around the collider.</summary>
        public Bounds bounds
        {
            get
            {
                var shape = Colliders.Shape(this);
                return new Bounds((shape.Min + shape.Max) * 0.5f, shape.Max - shape.Min);
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    internal static class Colliders
    {
        /// <summary>Pairs (by instance ids) that overlapped in the last frame.</summary>
        internal static HashSet<long> Contacts = new HashSet<long>();

        /// <summary>A circle (Corners null) or the four corners of a placed, rotated and scaled box.</summary>
        internal sealed class World
        {
            public Vector2 Center, Min, Max;
            public float Radius;
            public Vector2[] Corners;
        }

        internal static World Shape(Collider2D collider)
        {
            var t = collider.transform;
            var shape = new World();
            if (collider is CircleCollider2D circle)
            {
                var scale = t.lossyScale;
                shape.Center = t.TransformPoint(circle.offset);
                shape.Radius = circle.radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
                var r = new Vector2(shape.Radius, shape.Radius);
                shape.Min = shape.Center - r;
                shape.Max = shape.Center + r;
                return shape;
            }
            var half = ((BoxCollider2D)collider).size * 0.5f;
            shape.Corners = new[] { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(1, 1), new Vector2(-1, 1) }
                .Select(c => (Vector2)t.TransformPoint(collider.offset + new Vector2(c.x * half.x, c.y * half.y))).ToArray();
            shape.Min = new Vector2(shape.Corners.Min(c => c.x), shape.Corners.Min(c => c.y));
            shape.Max = new Vector2(shape.Corners.Max(c => c.x), shape.Corners.Max(c => c.y));
            shape.Center = (shape.Min + shape.Max) * 0.5f;
            return shape;
        }

        /// <summary>
        /// Finds the pairs of enabled colliders on active objects that started to overlap since the
        /// last frame, then sends OnTriggerEnter2D to both sides.
        /// </summary>
        internal static void Step()
        {
            // This runs once per rendered frame from Scene.Frame, so contacts follow frames; Unity
            // steps 2D physics on the fixed timestep.
            var live = Scene.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .OfType<Collider2D>().Where(c => c.enabled).ToArray();
            var shapes = live.Select(Shape).ToArray();
            var now = new HashSet<long>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    // Any two overlapping enabled colliders on different objects count as a
                    // trigger here, with no isTrigger or Rigidbody2D check. Unity sends
                    // OnTriggerEnter2D only when one of them is a trigger and one side has a
                    // Rigidbody2D, and otherwise sends OnCollisionEnter2D.
                    if (ReferenceEquals(a.gameObject, b.gameObject) || !Overlap(shapes[i], shapes[j])) continue;
                    int idA = a.GetInstanceID(), idB = b.GetInstanceID();
                    long key = (long)Math.Min(idA, idB) << 32 | (uint)Math.Max(idA, idB);
                    now.Add(key);
                    if (!Contacts.Contains(key)) entered.Add((a, b));
                }
            // Only the enter message exists in this stub. Unity also sends OnTriggerStay2D while a
            // pair keeps overlapping and OnTriggerExit2D when it separates; here a separated pair
            // just drops out of Contacts.
            Contacts = now;
            foreach (var (a, b) in entered)
            {
                Notify(a, b);
                Notify(b, a);
            }
        }

        /// <summary>Trigger messages reach disabled behaviours too, as in Unity.</summary>
        static void Notify(Collider2D self, Collider2D other)
        {
            if (!self.gameObject.activeInHierarchy) return;
            foreach (var component in self.gameObject.components.ToArray())
                if (component is MonoBehaviour behaviour && !behaviour.destroyed) Scene.Send(behaviour, "OnTriggerEnter2D", other);
        }

        static bool Overlap(World a, World b)
        {
            if (a.Max.x < b.Min.x || b.Max.x < a.Min.x || a.Max.y < b.Min.y || b.Max.y < a.Min.y) return false;
            if (a.Corners == null && b.Corners == null) return (a.Center - b.Center).sqrMagnitude <= (a.Radius + b.Radius) * (a.Radius + b.Radius);
            if (a.Corners == null) return CircleBox(a, b.Corners);
            if (b.Corners == null) return CircleBox(b, a.Corners);
            return !Separated(a.Corners, b.Corners) && !Separated(b.Corners, a.Corners);
        }

        /// <summary>Inside the box, or within the radius of one of its edges.</summary>
        static bool CircleBox(World circle, Vector2[] box)
        {
            bool inside = true;
            for (int i = 0; i < 4; i++)
            {
                Vector2 p = box[i], q = box[(i + 1) % 4], edge = q - p, toCenter = circle.Center - p;
                float cross = edge.x * toCenter.y - edge.y * toCenter.x;
                float side = edge.x * (box[(i + 2) % 4] - p).y - edge.y * (box[(i + 2) % 4] - p).x;
                if (side == 0 || cross * side < 0) inside = false;
                float t = edge.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(toCenter, edge) / edge.sqrMagnitude) : 0;
                if ((circle.Center - (p + edge * t)).sqrMagnitude <= circle.Radius * circle.Radius) return true;
            }
            return inside;
        }

        /// <summary>Separating-axis test on the edge normals of the first box.</summary>
        static bool Separated(Vector2[] a, Vector2[] b)
        {
            for (int i = 0; i < 2; i++)
            {
                var edge = a[i + 1] - a[i];
                var axis = new Vector2(-edge.y, edge.x);
                float minA = a.Min(p => Vector2.Dot(p, axis)), maxA = a.Max(p => Vector2.Dot(p, axis));
                float minB = b.Min(p => Vector2.Dot(p, axis)), maxB = b.Max(p => Vector2.Dot(p, axis));
                if (maxA < minB || maxB < minA) return true;
            }
            return false;
        }
    }
}
