// Stand-in for the Unity engine (UnityEngine): GUILayout, writing labels into EngineHost.GuiLines. Not the real engine.
namespace UnityEngine
{
    public static class GUILayout
    {
        /// <summary>Adds the text as one line to EngineHost.GuiLines.</summary>
        public static void Label(string text) => EngineHost.GuiLines.Add(text);
        /// <summary>Blank layout space: records nothing.</summary>
        public static void Space(float pixels) { }
    }
}
