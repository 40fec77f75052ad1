// Stand-in for the Rewired input library: enums, actions, maps and event args. Not the real Rewired.
using System.Collections.Generic;

namespace Rewired
{
    /// <summary>
    /// Rewired's ControllerType also has Mouse and Custom; this stub has only Keyboard and
    /// Joystick.
    /// </summary>
    public enum ControllerType { Keyboard, Joystick }
    public enum InputActionType { Axis, Button }
    public enum ControllerElementType { Axis, Button }

    public class InputAction
    {
        public int id { get; internal set; }
        public string name { get; internal set; }
        public InputActionType type { get; internal set; }
    }

    public class ActionElementMap
    {
        public int actionId { get; internal set; }
        public string elementIdentifierName { get; internal set; }
    }

    public class ControllerMap
    {
        public string categoryName { get; internal set; }
        public bool enabled { get; set; }
        internal readonly List<ActionElementMap> maps = new List<ActionElementMap>();
        public IEnumerable<ActionElementMap> AllMaps => maps;
    }

    public struct ControllerPollingInfo
    {
        public string elementIdentifierName { get; internal set; }
    }

    public class ControllerStatusChangedEventArgs
    {
        public int controllerId { get; internal set; }
        public string name { get; internal set; }
    }
}
