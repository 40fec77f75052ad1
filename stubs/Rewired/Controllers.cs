// Stand-in for the Rewired input library: Controller and Joystick (pad elements, vibration). Not the real Rewired.
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public class Controller
    {
        public int id { get; }
        public string name { get; }
        public ControllerType type { get; }
        internal Controller(int id, string name, ControllerType type) { this.id = id; this.name = name; this.type = type; }
    }

    public class Joystick : Controller
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        readonly Dictionary<string, int> pressFrames = new Dictionary<string, int>();
        internal int unityId = -1;

        /// <summary>
        /// Every pad reports vibration support here; in Rewired this depends on the device.
        /// </summary>
        public bool supportsVibration { get; set; } = true;
        public float vibrationLeftMotor { get; set; }
        public float vibrationRightMotor { get; set; }

        internal Joystick(int id, string name) : base(id, name, ControllerType.Joystick) { }

        /// <summary>Host: sets an element by layout name (axis clamped to -1..1; button: value != 0 is pressed).</summary>
        public void SetElement(string elementName, float value)
        {
            value = ReInput.controllers.layout[elementName] == ControllerElementType.Axis ? System.Math.Clamp(value, -1f, 1f) : value != 0f ? 1f : 0f;
            if (value > 0.5f && GetValue(elementName) <= 0.5f) pressFrames[elementName] = UnityEngine.Time.frameCount + 1;
            values[elementName] = value;
        }

        internal float GetValue(string elementName) => values.TryGetValue(elementName, out float v) ? v : 0f;
        internal bool GetDown(string elementName) => GetValue(elementName) > 0.5f && pressFrames.TryGetValue(elementName, out int f) && f == UnityEngine.Time.frameCount;

        public IEnumerable<ControllerPollingInfo> PollForAllElements() =>
            ReInput.controllers.layout.Keys.Where(e => GetValue(e) != 0f).Select(e => new ControllerPollingInfo { elementIdentifierName = e }).ToList();

        /// <summary>
        /// Only stores the two levels, while Rewired passes them on to the pad's motors.
        /// </summary>
        public void SetVibration(float leftMotorLevel, float rightMotorLevel) { vibrationLeftMotor = leftMotorLevel; vibrationRightMotor = rightMotorLevel; }
        public void StopVibration() => SetVibration(0f, 0f);
    }
}
