// Stand-in for the Unity engine (UnityEngine): renderer, audio, animation, camera and particle holders that keep values only. Not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A blank image placeholder; only its name means anything.</summary>
    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Sprite m_Sprite;
        public Color color { get => m_Color; set => m_Color = value; }
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    /// <summary>Plays nothing: Play only marks it as playing.</summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] float m_PanStereo;
        [SerializeField] bool m_Loop;
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public float panStereo { get => m_PanStereo; set => m_PanStereo = Mathf.Clamp(value, -1f, 1f); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    /// <summary>Float parameters by name (0 until set).</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetFloat(string name, float value) => _floats[name] = value;
    }

    public class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5f;
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        /// <summary>Width over height; 16/9 here as there is no screen.</summary>
        public float aspect { get; set; } = 16f / 9f;
    }

    public class ParticleSystem : Component
    {
        [SerializeField] bool m_EmissionEnabled = true;

        public EmissionModule emission => new EmissionModule(this);

        /// <summary>A view on its system: setting enabled changes the system.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem _system;
            internal EmissionModule(ParticleSystem system) { _system = system; }
            public bool enabled { get => _system.m_EmissionEnabled; set => _system.m_EmissionEnabled = value; }
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Exposed float parameters by name; SetFloat accepts any name.</summary>
    public class AudioMixer : Object
    {
        [NonSerialized] readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { _floats[name] = value; return true; }
        public bool GetFloat(string name, out float value) => _floats.TryGetValue(name, out value);
    }
}
