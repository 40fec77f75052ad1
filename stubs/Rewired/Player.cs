// Stand-in for the Rewired input library: Player (assigned controllers, pad maps, action reads). Not the real Rewired.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public class Player
    {
        public int id { get; }
        public string name { get; }
        public ControllerHelper controllers { get; }

        internal Player(int id, string name) { this.id = id; this.name = name; controllers = new ControllerHelper(); }

        // Every (pad, element) pair that feeds the action through this player's enabled maps.
        IEnumerable<(Joystick pad, string element)> Sources(int actionId) =>
            from map in controllers.maps.all where map.enabled
            from m in map.maps where m.actionId == actionId
            from pad in controllers.joysticks
            select (pad, m.elementIdentifierName);

        /// <summary>
        /// In this stub, maps belong to the player and are read from every pad assigned to it. In
        /// Rewired, each controller map belongs to one controller.
        /// </summary>
        public float GetAxis(string actionName) =>
            Sources(ReInput.mapping.IdOf(actionName)).Select(s => s.pad.GetValue(s.element)).Aggregate(0f, (a, v) => Math.Abs(v) > Math.Abs(a) ? v : a);
        public bool GetButton(string actionName) => GetButton(ReInput.mapping.IdOf(actionName));
        public bool GetButton(int actionId) => Sources(actionId).Any(s => s.pad.GetValue(s.element) > 0.5f);
        public bool GetButtonDown(string actionName) => Sources(ReInput.mapping.IdOf(actionName)).Any(s => s.pad.GetDown(s.element));

        public class ControllerHelper
        {
            internal readonly List<Joystick> joysticks = new List<Joystick>();
            public MapHelper maps { get; } = new MapHelper();

            public int joystickCount => joysticks.Count;
            /// <summary>The shared Keyboard controller, then the assigned pads.</summary>
            public IEnumerable<Controller> Controllers => new[] { ReInput.keyboard }.Concat(joysticks);

            public Controller GetController(ControllerType controllerType, int controllerId) =>
                Controllers.FirstOrDefault(c => c.type == controllerType && c.id == controllerId);
            public T GetController<T>(int controllerId) where T : Controller => Controllers.OfType<T>().FirstOrDefault(c => c.id == controllerId);
            public bool ContainsController(Controller controller) => controller != null && Controllers.Contains(controller);

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (!(controller is Joystick j)) return;
                if (removeFromOtherPlayers) foreach (Player p in ReInput.players.all) if (p.controllers != this) p.controllers.joysticks.Remove(j);
                if (!joysticks.Contains(j)) joysticks.Add(j);
            }
            public void AddController<T>(int controllerId, bool removeFromOtherPlayers) where T : Controller =>
                AddController(ReInput.controllers.GetJoystick(controllerId) as T, removeFromOtherPlayers);
            public void RemoveController(Controller controller) { if (controller is Joystick j) joysticks.Remove(j); }
            /// <summary>Removes every pad; the shared Keyboard stays.</summary>
            public void ClearAllControllers() => joysticks.Clear();

            public class MapHelper
            {
                internal readonly List<ControllerMap> all = new List<ControllerMap>();
                public IEnumerable<ControllerMap> GetAllMaps() => all;
                public void SetMapsEnabled(bool enabled, string categoryName) { foreach (var m in all.Where(m => m.categoryName == categoryName)) m.enabled = enabled; }

                /// <summary>Host: adds a pad map (action name -> element name) to this player.</summary>
                public ControllerMap AddMap(string categoryName, bool enabled, IDictionary<string, string> actionToElement)
                {
                    var map = new ControllerMap { categoryName = categoryName, enabled = enabled };
                    foreach (var kv in actionToElement)
                        map.maps.Add(new ActionElementMap { actionId = ReInput.mapping.actions.First(a => a.name == kv.Key).id, elementIdentifierName = kv.Value });
                    all.Add(map);
                    return map;
                }
            }
        }
    }
}
