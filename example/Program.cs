// The example host: does the engine's part for the game's scripts. It builds the scene, steps
// frames, feeds the pads and prints what changed on screen, one typed command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Printed whenever Run rejects a command; TestUsage is used instead in input-test mode.
    /// </summary>
    const string Usage = "usage: play | frames N | set ELEMENT VALUE | connect NAME | disconnect | focus on|off | resume"
        + " | name TEXT | menu | highscores | volume master|music|sfx V | vibration on|off | reset | win | quit";
    const string TestUsage = "usage: frames N | set ELEMENT VALUE | connect NAME | disconnect | focus on|off | quit";

    /// <summary>
    /// The last value printed for each instance id; null means hidden.
    /// </summary>
    static readonly Dictionary<int, string> _shown = new Dictionary<int, string>();
    /// <summary>
    /// Pads in connection order: set drives the first one, and disconnect removes the last one.
    /// </summary>
    static readonly List<Joystick> _pads = new List<Joystick>();
    /// <summary>
    /// Non-null only in input-test mode. In that mode Run accepts just the pad and frame commands,
    /// and Show reports the TestScript.
    /// </summary>
    static TestScript _test;

    public static void Main(string[] args)
    {
        // The invariant culture keeps float parsing and the 0.00 formats on a dot decimal point on
        // any machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        if (args.Length > 0 && args[0] == "input-test") _test = GameScene.BuildInputTest();
        else GameScene.Build();
        // One frame is stepped before the first report.
        EngineHost.Step();
        Show();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Splits at the first space only: "set Left Stick X 0.5" gives "set" and "Left Stick X
            // 0.5".
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            // Show runs after every line, whether the command was accepted or not.
            if (!Run(words[0], words.Length > 1 ? words[1].Trim() : null))
                Console.WriteLine(_test != null ? TestUsage : Usage);
            Show();
        }
    }

    static bool Run(string command, string value)
    {
        // Returns false for unknown or malformed commands. The pad and frame commands work in both
        // modes; the rest need the game scene.
        float number = 0;
        switch (command)
        {
            case "frames":
                if (!int.TryParse(value, out var frames) || frames < 0) return false;
                EngineHost.Step(frames);
                return true;
            case "set":
                // The value is split at its last space, so element names may contain spaces: "Left
                // Stick X 0.5" gives element "Left Stick X" and value 0.5.
                var split = value == null ? -1 : value.LastIndexOf(' ');
                if (split < 0 || !float.TryParse(value.Substring(split + 1), out number)) return false;
                // With no pad connected, this is reported but still counts as a valid command.
                if (_pads.Count == 0) Console.WriteLine("no pad connected");
                else _pads[0].SetElement(value.Substring(0, split), number);
                return true;
            case "connect":
                if (value == null) return false;
                _pads.Add(ReInput.controllers.Connect(value));
                return true;
            case "disconnect":
                if (_pads.Count == 0) { Console.WriteLine("no pad connected"); return true; }
                ReInput.controllers.Disconnect(_pads[_pads.Count - 1]);
                _pads.RemoveAt(_pads.Count - 1);
                return true;
            case "focus":
                if (value != "on" && value != "off") return false;
                EngineHost.SetFocus(value == "on");
                return true;
        }
        if (_test != null) return false;
        var options = OptionSettingsManager.S;
        switch (command)
        {
            case "play": UIMainMenuController.S.Play(); return true;
            case "resume": UIPauseMenuController.S.Resume(); return true;
            case "menu": StateManager.S.SetMenuState(); return true;
            case "win": GameManager.S.Win(); return true;
            case "name":
                if (value == null) return false;
                var field = UIGameOverController.S.NameField;
                field.text = value;
                field.onEndEdit.Invoke(value);
                EngineHost.Step(); // one frame, in which the submitted entry reaches the server
                return true;
            case "highscores":
                List<HighscoreManager.HighscoreData> rows = null;
                // The callback fills rows. Up to 600 frames are stepped while waiting for it, and
                // if it never comes, nothing is printed.
                HighscoreManager.S.LoadHighscores(list => rows = list);
                for (int i = 0; rows == null && i < 600; i++) EngineHost.Step();
                foreach (var row in rows ?? new List<HighscoreManager.HighscoreData>())
                    Console.WriteLine("highscore: {0} {1} (ships {2}/{3}, turrets {4}/{5})", row.Owner, row.Score,
                        row.ShipAIndex, row.ShipBIndex, row.TurretAIndex, row.TurretBIndex);
                return true;
            case "volume":
                var parts = (value ?? "").Split(' ');
                if (parts.Length != 2 || !float.TryParse(parts[1], out number)) return false;
                if (parts[0] == "master") options.Data.masterVolume = number;
                else if (parts[0] == "music") options.Data.musicVolume = number;
                else if (parts[0] == "sfx") options.Data.sfxVolume = number;
                else return false;
                // This uses break instead of return, so the three option commands go on to apply
                // the options, save them and print the mixer values.
                break;
            case "vibration":
                if (value != "on" && value != "off") return false;
                options.Data.enableVibration = value == "on";
                break;
            case "reset":
                options.ResetToDefault();
                break;
            default:
                return false;
        }
        options.ApplyOptions(options.Data);
        options.SaveOptions();
        foreach (var name in new[] { "masterVolume", "musicVolume", "sfxVolume" })
        {
            options.MasterMixer.GetFloat(name, out var db);
            Console.WriteLine("mixer {0}: {1:0.##} dB", name, db);
        }
        Console.WriteLine("vibration: {0}", GameManager.EnableVibration ? "on" : "off");
        return true;
    }

    /// <summary>
    /// Prints each Text whose content or visibility changed, and each ship that moved or changed.
    /// </summary>
    static void Show()
    {
        if (_test != null)
        {
            Report(0, "GUI", string.Join(" | ", EngineHost.GuiLines));
            var pos = _test.transform.position;
            Report(1, "TestScript", string.Format("pos ({0:0.00}, {1:0.00}) particles {2}", pos.x, pos.y,
                _test.Particles.emission.enabled ? "on" : "off"));
            return;
        }
        var screen = GameManager.S.GetScreenRect();
        // Includes inactive objects and sorts them by instance id, so the report order stays
        // stable.
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>(true).OrderBy(t => t.GetInstanceID()))
        {
            // A Text counts as shown only if it is active, enabled, not fully transparent and
            // placed inside the screen rect.
            var visible = text.gameObject.activeInHierarchy && text.enabled && text.canvasRenderer.GetAlpha() > 0
                && screen.Contains(text.transform.position);
            Report(text.GetInstanceID(), text.name, visible ? text.text : null);
        }
        foreach (var field in UnityEngine.Object.FindObjectsOfType<InputField>(true))
            Report(field.GetInstanceID(), field.name, field.gameObject.activeInHierarchy ? field.text : null);
        for (int i = 0; i < GameManager.S.ShipCount; i++)
        {
            var ship = GameManager.S.GetShip(i);
            // A missing ship is skipped without a report, so its last printed line stands.
            if (ship == null) continue;
            var pos = ship.transform.position;
            Report(ship.GetInstanceID(), "Ship " + i + " " + ship.DisplayName, string.Format("pos ({0:0.00}, {1:0.00}) hp {2} score {3}",
                pos.x, pos.y, ship.Hp, ship.Score));
        }
    }

    /// <summary>
    /// Prints only changes. An id first seen with null is neither printed nor stored, so elements
    /// hidden from the start are never announced. A known id going from text to null prints
    /// "(hidden)".
    /// </summary>
    static void Report(int id, string name, string value)
    {
        var known = _shown.TryGetValue(id, out var old);
        if (old == value && (known || value == null)) return;
        _shown[id] = value;
        Console.WriteLine("{0}: {1}", name, value ?? "(hidden)");
    }
}
