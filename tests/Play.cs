// Test helpers: the example's scene (GameScene.Build) with PlayerPrefs in a fresh temp folder, a pad, a round past its countdown.
using System;
using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

static class Play
{
    public static Joystick Pad;
    static string _folder;

    /// <summary>Stores prefs (if any) in a new folder (the last one is removed), builds the scene, plugs a pad in, runs one frame.</summary>
    public static void Scene(Action prefs = null, bool pad = true)
    {
        if (_folder != null) Directory.Delete(_folder, true);
        EngineHost.PersistentDataPath = _folder = Directory.CreateTempSubdirectory("g001-16-").FullName;
        prefs?.Invoke();
        GameScene.Build();
        Pad = pad ? ReInput.controllers.Connect("Pad") : null;
        Step();
    }

    /// <summary>Scene, setup, the menu's Play, then frames until GO!; the spawner is stopped unless asked for.</summary>
    public static void Round(Action setup = null, bool spawning = false)
    {
        Scene();
        setup?.Invoke();
        UIMainMenuController.S.Play();
        for (int i = 0; i < 900 && StartSequence.S.CountdownLabel.text != "GO!"; i++) Step();
        GM.Spawner.IsActive = spawning;
    }

    public static void Step(int frames = 1) => EngineHost.Step(frames);
    public static void Seconds(float s) => Step((int)Math.Round(s * 60));
    public static GameManager GM => GameManager.S;
    public static ShipController Ship(int i) => GM.GetShip(i);
    public static Obstacle Rock => GM.Spawner.SpawnList[0];
    public static Obstacle Mine => GM.Spawner.SpawnList[1];
    public static Text Label(string name) => Object.FindObjectsOfType<Text>(true).First(t => t.name == name);
    public static bool Shown(string label) => Label(label).gameObject.activeInHierarchy;
    public static string[] Texts() => Object.FindObjectsOfType<Text>().Select(t => t.text).ToArray();
    public static Bullet[] Bullets() => Object.FindObjectsOfType<Bullet>();

    /// <summary>A pooled copy, as the spawner takes it, placed at (x, y).</summary>
    public static T Spawn<T>(T prefab, float x, float y) where T : Component
    {
        var copy = PoolManager.S.GetPooledInstance(prefab, addPoolData: true);
        copy.transform.position = new Vector3(x, y, 0);
        return copy;
    }

    public static void Press(string element, bool down = true) => Pad.SetElement(element, down ? 1 : 0);
}

/// <summary>Every test ends with no exception logged by the scene (EngineHost.Errors).</summary>
public abstract class Checked : IDisposable
{
    public void Dispose() => Assert.Empty(EngineHost.Errors);
}
