using System.Linq;
using UnityEngine;

public class UIMainMenuController : Singleton<UIMainMenuController>
{
    [Header("Prefabs")]
    public ShipController[] Ships;
    public Turret[] Turrets;
    public LAZOR LAZOR;

    /// <summary>
    /// Starts a two-player game with the ships and turrets chosen in the options; without a choice
    /// both players get ship 0 and turret 0, which is kept for LoseSequence.
    /// </summary>
    public void Play()
    {
        var options = OptionSettingsManager.S;
        if (options.Data.selection == null)
            options.Data.selection = new OptionSettingsManager.GameOptionSettings.ShipSelection[2];

        var settings = ScriptableObject.CreateInstance<GameSettings>();
        settings.Init(2);
        for (int i = 0; i < settings.Ships.Length; i++)
        {
            var selection = options.Data.selection[i];
            var ship = Ships[selection.shipIndex];
            settings.Ships[i] = ship;
            settings.Names[i] = ship.name;
            // The chosen turret goes into every turret slot of the ship.
            settings.Turrets[i] = Enumerable.Repeat(Turrets[selection.turretIndex], ship.TurretSlots.Length).ToArray();
        }
        settings.LAZOR = LAZOR;

        options.SaveOptions();
        StateManager.S.SetPlayState(settings);
    }
}
