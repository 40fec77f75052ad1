/*
 * Manages Rewired controller assignment: at startup it shares player 0's first joystick with
 * player 1, can undo that sharing, and switches the system player's UI-category maps on or off.
 */
using Rewired;
using UnityEngine;

public class InputHandler : Singleton<InputHandler>
{
    private const string UI_INPUT_CATEGORY = "UI";

    void Start()
    {
        LinkJoysticks(ReInput.players.GetPlayer(0), ReInput.players.GetPlayer(1));
    }

    public void LinkJoysticks(Player original, Player target)
    {
        var joystick = original.controllers.GetController(ControllerType.Joystick, 0);
        if (!target.controllers.ContainsController(joystick))
        {
            // Adding is skipped when the target already holds the joystick, so repeated links do
            // not add it twice.
            target.controllers.AddController(joystick, false);
        }
    }

    public void UnlinkJoysticks(Player original, Player target)
    {
        var joystick = original.controllers.GetController(ControllerType.Joystick, 0);
        if (target.controllers.ContainsController(joystick))
        {
            target.controllers.RemoveController(joystick);
        }
    }

    public void SetUIMappingEnabled(bool value)
    {
        ReInput.players.GetSystemPlayer().controllers.maps.SetMapsEnabled(value, UI_INPUT_CATEGORY);
    }
}
