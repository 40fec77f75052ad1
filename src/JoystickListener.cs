/*
 * Listens for Rewired joystick connect and pre-disconnect events, briefly shows a Connected or
 * Disconnected message on a label, and raises OnJoystickChange with the controller id and state.
 * On a connection it also gives the new joystick to every player that has none.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using Rewired;

public class JoystickListener : Singleton<JoystickListener>
{
    [Serializable]
    public class JoystickChangeEvent : UnityEvent<int, bool> { }

    [Multiline]
    public string Format = "{1:Connected;;Disconnected}\n{0}";
    public Text InfoLabel;

    [Space]
    public JoystickChangeEvent OnJoystickChange;

    private Joystick[] _joysticks = new Joystick[0];

    protected override void Awake()
    {
        base.Awake();

        ReInput.ControllerConnectedEvent += OnConnected;
        // The pre-disconnect event fires before the controller is removed, so the joystick lookup
        // in Call can still find it.
        ReInput.ControllerPreDisconnectEvent += OnDisconnected;
    }

    private void OnConnected(ControllerStatusChangedEventArgs args)
    {
        Call(args.controllerId, true);
    }

    private void OnDisconnected(ControllerStatusChangedEventArgs args)
    {
        Call(args.controllerId, false);
    }

    void Start()
    {
        InfoLabel.CrossFadeAlpha(0f, 0f, true);
    }

    private void Call(int stickId, bool isConnected)
    {
        Joystick joystick = ReInput.controllers.GetJoystick(stickId);
        InfoLabel.text = string.Format(Format, joystick.name, isConnected.GetHashCode());
        // The label appears at full alpha instantly, then after the two-second delay fades out
        // over one second.
        InfoLabel.CrossFadeAlpha(1f, 0f, true);
        Dispatcher.DelayedAction(() => {
            InfoLabel.CrossFadeAlpha(0f, 1f, true);
        }, 2f, true);

        if (OnJoystickChange != null)
        {
            OnJoystickChange.Invoke(stickId, isConnected);
        }

        if (isConnected && _joysticks.Length <= 0)
        {
            foreach (Player player in ReInput.players.AllPlayers)
            {
                if (player.controllers.joystickCount == 0)
                {
                    player.controllers.AddController(joystick, false);
                }
            }
        }
    }
}
