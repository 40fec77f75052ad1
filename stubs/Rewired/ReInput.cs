// Stand-in for the Rewired input library: ReInput (pads, actions, players, host setup). Not the real Rewired.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public static class ReInput
    {
        public const int SystemPlayerId = 9999999;
        public static readonly ControllerHelper controllers = new ControllerHelper();
        public static readonly MappingHelper mapping = new MappingHelper();
        public static readonly PlayerHelper players = new PlayerHelper();
        internal static readonly Controller keyboard = new Controller(0, "Keyboard", ControllerType.Keyboard);

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;

        /// <summary>
        /// Here ReInput works from first use, holding only the system player. Rewired needs its
        /// Input Manager to be initialized first.
        /// </summary>
        static ReInput() { Setup(0); }

        /// <summary>Host: resets pads, layout, actions, event handlers and players (0..playerCount-1 plus the system player).</summary>
        public static void Setup(int playerCount)
        {
            ControllerConnectedEvent = null;
            ControllerPreDisconnectEvent = null;
            controllers.joysticks.Clear();
            controllers.layout.Clear();
            mapping.actions.Clear();
            players.all.Clear();
            for (int i = 0; i < playerCount; i++) players.all.Add(new Player(i, "Player" + i));
            players.all.Add(new Player(SystemPlayerId, "System"));
        }

        static ControllerStatusChangedEventArgs Args(Joystick j) =>
            new ControllerStatusChangedEventArgs { controllerId = j.id, name = j.name };

        public class ControllerHelper
        {
            internal readonly List<Joystick> joysticks = new List<Joystick>();
            internal readonly Dictionary<string, ControllerElementType> layout = new Dictionary<string, ControllerElementType>();

            public IList<Joystick> Joysticks => joysticks.AsReadOnly();
            public Joystick GetJoystick(int joystickId) => joysticks.FirstOrDefault(j => j.id == joystickId);
            public void SetUnityJoystickId(int joystickId, int unityJoystickId) { Joystick j = GetJoystick(joystickId); if (j != null) j.unityId = unityJoystickId; }

            /// <summary>Host: adds an element to the layout every pad has.</summary>
            public void AddLayoutElement(string name, ControllerElementType type) => layout[name] = type;

            /// <summary>Host: plugs in a new pad with the lowest free id and raises ControllerConnectedEvent.</summary>
            public Joystick Connect(string name)
            {
                int id = 0;
                while (GetJoystick(id) != null) id++;
                var j = new Joystick(id, name);
                joysticks.Add(j);
                ControllerConnectedEvent?.Invoke(Args(j));
                return j;
            }

            /// <summary>Host: raises ControllerPreDisconnectEvent, then removes the pad from every player and from Joysticks.</summary>
            public void Disconnect(Joystick joystick)
            {
                ControllerPreDisconnectEvent?.Invoke(Args(joystick));
                foreach (Player p in players.all) p.controllers.RemoveController(joystick);
                joysticks.Remove(joystick);
            }
        }

        public class MappingHelper
        {
            internal readonly List<InputAction> actions = new List<InputAction>();
            public IEnumerable<InputAction> Actions => actions;

            /// <summary>Host: declares an action; ids are 0,1,2... in order.</summary>
            public InputAction AddAction(string name, InputActionType type)
            {
                var a = new InputAction { id = actions.Count, name = name, type = type };
                actions.Add(a);
                return a;
            }

            internal int IdOf(string name) => actions.FirstOrDefault(a => a.name == name)?.id ?? -1;
        }

        public class PlayerHelper
        {
            internal readonly List<Player> all = new List<Player>();
            public IList<Player> AllPlayers => all.AsReadOnly();
            public Player GetPlayer(int playerId) => all.FirstOrDefault(p => p.id == playerId);
            public Player GetSystemPlayer() => GetPlayer(SystemPlayerId);
        }
    }
}
