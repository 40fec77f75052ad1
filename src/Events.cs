/*
 * Concrete, serializable UnityEvent subclasses with one argument each, for float, int, bool,
 * string, Color, Vector2 and Collider2D, usable as inspector event fields.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class FloatEvent : UnityEvent<float> { }

[Serializable]
public class IntEvent : UnityEvent<int> { }

[Serializable]
public class BoolEvent : UnityEvent<bool> { }

[Serializable]
public class StringEvent : UnityEvent<string> { }

[Serializable]
public class ColorEvent : UnityEvent<Color> { }

[Serializable]
public class Vector2Event : UnityEvent<Vector2> { }

[Serializable]
public class ColliderEvent : UnityEvent<Collider2D> { }
