// Stand-in for the Unity engine (UnityEngine): Bounds (axis-aligned box). Not the real engine.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }
}
