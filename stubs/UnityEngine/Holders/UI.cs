// Stand-in for the Unity engine (UnityEngine.UI): Text, InputField and CanvasRenderer, holding values only. Not the real engine.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>Holds a UI element's alpha (1 at first). A plain object here, not a component.</summary>
    public class CanvasRenderer
    {
        float _alpha = 1f;
        public float GetAlpha() => _alpha;
        public void SetAlpha(float alpha) => _alpha = alpha;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Color m_Color = Color.white;
        [NonSerialized] CanvasRenderer _canvasRenderer;

        public string text { get => m_Text; set => m_Text = value ?? ""; }
        public Color color { get => m_Color; set => m_Color = value; }
        public CanvasRenderer canvasRenderer => _canvasRenderer ??= new CanvasRenderer();

        /// <summary>No fading here: the canvasRenderer's alpha becomes the target at once.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.SetAlpha(alpha);
    }

    public class InputField : Behaviour
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

        /// <summary>Setting it raises no event; the host invokes onEndEdit for a finished edit.</summary>
        public string text { get => m_Text; set => m_Text = value ?? ""; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
    }
}
