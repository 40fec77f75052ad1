// One test a job of ../shared/JOBS.md, driven like the example host drives the scene.
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;
using static Play;

public class JobTests : Checked
{
    [Fact]
    public void Job01_StartRound()
    {
        // The setup stores a saved selection before the scene is built; the later name, color and
        // turret asserts depend on it.
        Scene(() => PlayerPrefs.SetString("g001-16/Selection", "1|0|0|0"));
        UIMainMenuController.S.Play();
        var seen = new List<string>();
        // The check runs before each Step, so gameplay and the spawner must stay off up to the
        // step that first shows GO!, with at most 600 steps allowed.
        for (int i = 0; i < 600 && !seen.Contains("GO!"); i++)
        {
            Assert.False(GM.GameplayEnabled || GM.Spawner.IsActive);
            Step();
            var text = StartSequence.S.CountdownLabel.text;
            // Comparing with the last recorded text stops a label that lasts several frames from
            // being added more than once.
            if (text != "" && seen.LastOrDefault() != text) seen.Add(text);
        }
        Assert.Equal(new[] { "5", "4", "3", "2", "1", "GO!" }, seen);
        Assert.True(GM.GameplayEnabled && GM.Spawner.IsActive);
        Assert.Equal(StateManager.State.Play, StateManager.S.CurrentState);
        Assert.False(Shown("Title"));
        Assert.Equal(new[] { "Hawk", "Falcon" }, new[] { Label("NameA").text, Label("NameB").text });
        // Assert.Equal goes through Color.Equals, which compares every channel exactly, not with
        // the tolerance of ==.
        Assert.Equal(new Color(1f, 0.4f, 0.2f), Ship(0).ShipSprite.color);
        Assert.Equal(new Color(0.2f, 0.6f, 1f), Ship(1).ShipSprite.color);
        Assert.All(new[] { Ship(0), Ship(1) }, s => Assert.Equal(new[] { "Blaster(Clone)", "Blaster(Clone)" }, s.Turrets.Select(t => t.name)));
        Assert.NotNull(Ship(0).LAZOR);
        Assert.Same(Ship(0).LAZOR, Ship(1).LAZOR);
        // 2.1 s after GO! the countdown label must be hidden and obstacles must already exist, all
        // with x inside ±7.9.
        Seconds(2.1f);
        Assert.False(StartSequence.S.CountdownLabel.gameObject.activeSelf);
        var drops = Object.FindObjectsOfType<Obstacle>();
        Assert.NotEmpty(drops);
        Assert.All(drops, o => Assert.InRange(o.transform.position.x, -7.9f, 7.9f));
    }

    [Fact]
    public void Job02_Steer()
    {
        Round();
        // Full stick for 0.5 s must move ship 0 from x -3 by 7.5 × 0.5 = 3.75 to about -2.25. Ship
        // 1 must stay at x 3, and the look rotations must read 270 and 90 degrees.
        Press("Left Stick X");
        Seconds(0.5f);
        Assert.Equal(-3 + 7.5 * 0.5, Ship(0).transform.position.x, 0.05);
        Assert.Equal(3, Ship(1).transform.position.x, 0.01);
        Assert.Equal(270, Ship(0).LookRotateTransform.eulerAngles.z, 0.5);
        Assert.Equal(90, Ship(1).LookRotateTransform.eulerAngles.z, 0.5);
        // Stick held up-left for 3 s. The distance uses the implicit Vector3-to-Vector2
        // conversion, so z is ignored.
        Pad.SetElement("Left Stick X", -1);
        Pad.SetElement("Left Stick Y", 1);
        Seconds(3);
        Assert.InRange(Vector2.Distance(Ship(0).transform.position, Ship(1).transform.position), 6.5f, 7.1f);
        // One second after release, ship 0 must end inside x -7.45..-7.3 and y 3.3..3.55.
        Press("Left Stick X", false);
        Press("Left Stick Y", false);
        Seconds(1);
        var a = Ship(0).transform.position;
        Assert.InRange(a.x, -7.45f, -7.3f);
        Assert.InRange(a.y, 3.3f, 3.55f);
    }

    [Fact]
    public void Job03_Shoot()
    {
        Round();
        // A single press and step must fire one bullet from each of ship 0's two turrets, at x
        // -3.3 and -2.7, which is ship x -3 ± 0.3.
        Press("Left Shoulder");
        Step();
        var bullets = Bullets();
        Assert.Equal(2, bullets.Length);
        Assert.All(bullets, b => Assert.True(b.CompareTag("Bullet") && b.Image.color == Color.yellow && b.GetShip() == Ship(0)));
        Assert.Equal(new[] { -3.3f, -2.7f }, bullets.Select(b => (float)System.Math.Round(b.transform.position.x, 2)).OrderBy(x => x));
        var turret = Ship(0).Turrets[0];
        // The first shot leaves 9 in turret 0's clip; with the button still held, the next shot
        // within 0.25 s must leave 8.
        Assert.Equal(9, turret.BulletsInClip);
        Assert.InRange(turret.Barrels[0].transform.localPosition.y, 0.69f, 0.75f);
        var y = bullets[0].transform.position.y;
        Seconds(0.25f);
        // At 12 units per second, 0.25 s moves the bullet 3 units up.
        Assert.Equal(y + 12 * 0.25, bullets[0].transform.position.y, 0.05);
        Assert.Equal(8, turret.BulletsInClip);
    }

    [Fact]
    public void Job04_ObstaclesAndScore()
    {
        // The fixed seed 3 makes the first spawn a Rock. The spawner is switched off after one
        // step, so Single finds only that rock.
        Round(() => Random.InitState(3), spawning: true);
        Step();
        GM.Spawner.IsActive = false;
        var rock = Object.FindObjectsOfType<Obstacle>().Single();
        Assert.Equal("Rock(Clone)", rock.name);
        // The rock is moved to x -3, ship 0's x, so the volley fired next travels into it.
        rock.transform.position = new Vector3(-3, 2, 0);
        Step();
        Press("Left Shoulder");
        Step();
        Press("Left Shoulder", false);
        // Waits at most 60 steps for the rock to be deactivated.
        for (int i = 0; i < 60 && rock.gameObject.activeSelf; i++) Step();
        Assert.False(rock.gameObject.activeSelf);
        Assert.Empty(Bullets());
        Assert.Equal(2, Object.FindObjectsOfType<RandomPitch>().Length);
        // The kill must give score 3, streak 1, and a count of 1 under the Rock prefab's instance
        // id. The floating texts must include +3 and two labels reading 1.
        Assert.Equal(new[] { 3, 1, 1 }, new[] { Ship(0).Score, Ship(0).KillStreak, Ship(0).TypeKillCounter[Rock.GetInstanceID()] });
        Assert.Equal("3", Label("ScoreA").text);
        Assert.Equal(new[] { "+3", "1", "1" }, Texts().Where(t => t == "1" || t == "+3").OrderBy(t => t));
    }

    [Fact]
    public void Job05_TakeHits()
    {
        Round();
        // A prior kill sets the streak to 1, so the hit can be seen resetting it to 0.
        Ship(0).TargetKilled(1, null);
        // A rock at (-3, -1.6) hits ship 0 on the next step. Each hit here costs 2 Hp: 8 after
        // this one, 6 after the final one.
        var rock = Spawn(Rock, -3, -1.6f);
        Step();
        var ship = Ship(0);
        Assert.Equal(new[] { 8, 1, 0 }, new[] { ship.Hp, ship.TimesHit, ship.KillStreak });
        Assert.Equal("8", Label("HpA").text);
        Assert.False(rock.gameObject.activeSelf);
        // Right after the hit, the collider and first turret must be off, the camera shaker
        // running, and the pad rumbling at 0.8 left and 0.2 right.
        Assert.False(ship.GetComponent<CircleCollider2D>().enabled || ship.Turrets[0].enabled);
        Assert.True(GM.MainCam.GetComponent<Shaker>().Active);
        Assert.Equal(0.8, Pad.vibrationLeftMotor, 0.01);
        Assert.Equal(0.2, Pad.vibrationRightMotor, 0.01);
        Assert.True(Ship(1).LAZOR.Collider.enabled);
        var beam = Ship(1).LAZOR.BlinkSprite.color;
        // A rock and a mine across ship 1's beam at y -2.3 must switch the LAZOR collider off.
        Spawn(Rock, 0, -2.3f);
        Spawn(Mine, 0.5f, -2.3f);
        Step();
        Assert.False(Ship(1).LAZOR.Collider.enabled);
        // After 2.1 s everything must be back on: the beam color equals its value before the hit,
        // vibration is 0, and the camera is exactly at (0, 0, -10).
        Seconds(2.1f);
        Assert.True(ship.GetComponent<CircleCollider2D>().enabled && ship.Turrets[0].enabled && Ship(1).LAZOR.Collider.enabled);
        Assert.Equal(beam, Ship(1).LAZOR.BlinkSprite.color);
        Assert.Equal(0, Pad.vibrationLeftMotor);
        Assert.Equal(new Vector3(0, 0, -10), GM.MainCam.transform.position);
        // With the pad disconnected, a hit must still cost Hp (8 to 6).
        ReInput.controllers.Disconnect(Pad);
        Spawn(Rock, -3, -1.6f);
        Step();
        Assert.Equal(6, ship.Hp);
    }

    [Fact]
    public void Job06_LoseWin()
    {
        Round();
        var won = 0;
        GM.OnWin.AddListener(() => won++);
        // Win must invoke OnWin exactly once and show WINNER!.
        GM.Win();
        Assert.Equal(1, won);
        Assert.Equal("WINNER!", Label("GameState").text);
        // A kill worth 3 is credited under Rock's id. At 2 Hp, one rock hit ends the round and
        // stops gameplay and spawning.
        Ship(0).TargetKilled(3, Rock.GetInstanceID());
        Ship(0).Hp = 2;
        Spawn(Rock, -3, -1.6f);
        Step();
        Assert.Equal("YOU LOSE!\nFalcon got destroyed!", Label("GameState").text);
        Assert.False(GM.GameplayEnabled || GM.Spawner.IsActive);
        // The state must still be Play 4.9 s after the loss and GameOver 1.5 s later, so the
        // switch happens between 4.9 and 6.4 s.
        Seconds(4.9f);
        Assert.Equal(StateManager.State.Play, StateManager.S.CurrentState);
        Seconds(1.5f);
        Assert.Equal(StateManager.State.GameOver, StateManager.S.CurrentState);
        Assert.Equal("3", Label("FinalScore").text);
        // Each stats row reads label: ship A value - ship B value. The Rock row comes from the
        // kill credited under Rock's id.
        var rows = UIGameOverController.S.RowContainer.GetComponentsInChildren<DescriptionElement>().Select(r => r.Label.text + ": " + r.Value.text);
        Assert.Equal(new[] { "Score: 3 - 0", "Max killstreak: 1 - 0", "Times hit: 1 - 0", "Rock: 1 - 0" }, rows);
    }

    [Fact]
    public void Job09_Options()
    {
        // Preferences seeded before the build: master volume 0.5, vibration off, last name ACE.
        Scene(() => { PlayerPrefs.SetFloat("g001-16/MasterVolume", 0.5f); PlayerPrefs.SetInt("g001-16/EnableVibration", 0); PlayerPrefs.SetString("g001-16/LastName", "ACE"); }, false);
        var o = OptionSettingsManager.S;
        float Db(string name) { OptionSettingsManager.S.MasterMixer.GetFloat(name, out var db); return db; }
        // The mixer reads decibels. The expected values fit 80 × volume − 80: 0.5 gives -40, 0.25
        // gives -60, 1 gives 0, and the unseeded -20 matches 0.75.
        Assert.Equal(new[] { -40f, -20f, -20f }, new[] { Db("masterVolume"), Db("musicVolume"), Db("sfxVolume") });
        Assert.False(GameManager.EnableVibration);
        Assert.Equal("ACE", o.GetLastName());
        o.Data.sfxVolume = 0.25f;
        // After saving, the scene is rebuilt and stepped once, and o is read from S again so the
        // checks use the new scene's manager.
        o.SaveOptions();
        GameScene.Build();
        Step();
        o = OptionSettingsManager.S;
        Assert.Equal(-60f, Db("sfxVolume"));
        // ResetToDefault must make Data equal Default. After another rebuild, master is 0 dB,
        // vibration is on and the last name is empty.
        o.ResetToDefault();
        Assert.True(o.Data.Equals(OptionSettingsManager.GameOptionSettings.Default));
        GameScene.Build();
        Step();
        Assert.Equal(new[] { 0f, -20f, -20f }, new[] { Db("masterVolume"), Db("musicVolume"), Db("sfxVolume") });
        Assert.True(GameManager.EnableVibration);
        Assert.Equal("", OptionSettingsManager.S.GetLastName());
    }

    [Fact]
    public void Job10_Pause()
    {
        Scene();
        UIMainMenuController.S.Play();
        Seconds(2);
        var label = StartSequence.S.CountdownLabel;
        var audio = Object.FindObjectOfType<LoseSequence>().LoseAudio;
        // Start must open the pause menu, set Time.timeScale and the lose audio's pitch to 0, and
        // freeze the countdown text for 2 s.
        Press("Start");
        Step();
        Assert.True(UIPauseMenuController.S.IsOpen && Shown("PauseMenu"));
        Assert.Equal(new[] { 0f, 0f }, new[] { Time.timeScale, audio.pitch });
        var held = label.text;
        Seconds(2);
        Assert.Equal(held, label.text);
        Press("Start", false);
        // B must close the menu and restore both to 1; the countdown then changes within 1.1 s.
        Press("B");
        Step();
        Assert.False(UIPauseMenuController.S.IsOpen || Shown("PauseMenu"));
        Assert.Equal(new[] { 1f, 1f }, new[] { Time.timeScale, audio.pitch });
        Seconds(1.1f);
        Assert.NotEqual(held, label.text);
        // Regaining focus must leave the menu closed, while losing focus must open it.
        EngineHost.SetFocus(true);
        Assert.False(UIPauseMenuController.S.IsOpen);
        EngineHost.SetFocus(false);
        Assert.True(UIPauseMenuController.S.IsOpen);
    }

    [Fact]
    public void Job11_Screens()
    {
        Scene(pad: false);
        var disabled = 0;
        // Counts how often the title's disable event fires: once on Play, and not again on the
        // return to Menu.
        Label("Title").gameObject.AddComponent<StateDisableEvent>().Event.AddListener(() => disabled++);
        var sm = StateManager.S;
        // The system player must have exactly one map, and it must be off while any transition
        // runs.
        var ui = ReInput.players.GetSystemPlayer().controllers.maps.GetAllMaps().Single();
        Assert.True(sm.InTransition);
        Assert.False(ui.enabled);
        // The scene starts in a transition; by 1.1 s the state is Menu, the title is shown and
        // Amount is back at 0.
        Seconds(1.1f);
        Assert.Equal(StateManager.State.Menu, sm.CurrentState);
        Assert.True(Shown("Title") && ui.enabled && !sm.InTransition);
        Assert.Equal(0, sm.Transition.GetFloat("Amount"), 0.01);
        UIMainMenuController.S.Play();
        Assert.Equal(1, disabled);
        // Halfway through the Play transition, Amount is 0.5 and the state is still Menu; it
        // becomes Play by 1.1 s, with the countdown shown.
        Seconds(0.5f);
        Assert.Equal(0.5, sm.Transition.GetFloat("Amount"), 0.05);
        Assert.True(sm.InTransition && !ui.enabled && sm.CurrentState == StateManager.State.Menu);
        Seconds(0.6f);
        Assert.Equal(StateManager.State.Play, sm.CurrentState);
        Assert.False(Shown("Title"));
        Assert.True(Shown("Countdown"));
        Seconds(1);
        Assert.True(ui.enabled && !sm.InTransition);
        // SetMenuState must bring back Menu and the title within 2.1 s.
        sm.SetMenuState();
        Seconds(2.1f);
        Assert.Equal(StateManager.State.Menu, sm.CurrentState);
        Assert.True(Shown("Title"));
        Assert.Equal(1, disabled);
    }

    [Fact]
    public void Job12_Controllers()
    {
        Scene(pad: false);
        var info = Label("ControllerInfo");
        // The info label starts at alpha 0. Connecting Pad A must show Connected with the name at
        // alpha 1, fading back to 0 within 2.1 s.
        Assert.Equal(0, info.canvasRenderer.GetAlpha());
        var pad = ReInput.controllers.Connect("Pad A");
        Assert.Equal("Connected\nPad A", info.text);
        Assert.Equal(1, info.canvasRenderer.GetAlpha());
        // A second pad connects, but every player's joysticks must still be only Pad A.
        ReInput.controllers.Connect("Pad B");
        Assert.All(ReInput.players.AllPlayers, p => Assert.Equal(new[] { pad }, p.controllers.Controllers.OfType<Joystick>()));
        Seconds(2.1f);
        Assert.Equal(0, info.canvasRenderer.GetAlpha());
        UIMainMenuController.S.Play();
        Seconds(1.2f);
        Player p0 = ReInput.players.GetPlayer(0), p1 = ReInput.players.GetPlayer(1);
        // After Play, ship 1 is driven by player 1, who holds Pad A.
        Assert.Same(p1, Ship(1).Input);
        Assert.Equal(new[] { pad }, p1.controllers.Controllers.OfType<Joystick>());
        // Unlink must take the pad from player 1 and Link must return it. Disconnecting then shows
        // Disconnected and leaves player 0 with no joystick.
        InputHandler.S.UnlinkJoysticks(p0, p1);
        Assert.Equal(0, p1.controllers.joystickCount);
        InputHandler.S.LinkJoysticks(p0, p1);
        Assert.Equal(1, p1.controllers.joystickCount);
        ReInput.controllers.Disconnect(pad);
        Assert.Equal("Disconnected\nPad A", info.text);
        Assert.Equal(0, p0.controllers.joystickCount);
    }

    [Fact]
    public void Job13_SceneEffects()
    {
        Round();
        // From (0, 3), after 0.5 s the mine must be at (1, 2) and turned 45 degrees, which is 2
        // units/s in x, -2 in y and 90 degrees/s.
        var mine = Spawn(Mine, 0, 3);
        Seconds(0.5f);
        Assert.Equal(1, mine.transform.position.x, 0.05);
        Assert.Equal(2, mine.transform.position.y, 0.05);
        Assert.Equal(45, mine.transform.eulerAngles.z, 1);
        Assert.Equal(-0.3, Ship(0).GetComponent<AudioSource>().panStereo, 0.01);
        // Inactive objects are included in the search, so Single proves the object exists and
        // stays inactive.
        Assert.False(Object.FindObjectsOfType<DisableWithOnlineHighscore>(true).Single().gameObject.activeSelf);
        // Over 10 steps, the label's z angle is mapped so values above 180 become negative (357
        // becomes -3). The tilts must vary, never be 0, and stay within ±5 degrees.
        var tilts = Enumerable.Range(0, 10).Select(_ => { Step(); var z = Label("GameState").transform.localEulerAngles.z; return z > 180 ? z - 360 : z; }).ToArray();
        Assert.True(tilts.Distinct().Count() > 1 && tilts.All(tilt => tilt != 0 && System.Math.Abs(tilt) <= 5), string.Join(", ", tilts));
    }

    [Fact]
    public void Job14_InputTestScreen()
    {
        var test = GameScene.BuildInputTest();
        Step();
        // The pad is connected only after one step of the input test scene.
        Pad = ReInput.controllers.Connect("Pad");
        Press("Left Stick X");
        Press("Left Shoulder");
        // Holding the stick and shoulder for 1 s must move the object to x 5 and turn emission on.
        // The state line lists ids 0, 1, 2, 3 and 5 but not 4.
        Seconds(1);
        Assert.Equal(5, test.transform.position.x, 0.05);
        Assert.True(test.Particles.emission.enabled);
        Assert.Equal(new[] { "Connected: Pad", "Keyboard, Pad", "Horizontal(0), Vertical(1), Fire(2), Pause(3), Submit(4), Cancel(5)",
            "0 = True, 1 = False, 2 = True, 3 = False, 5 = False", "Pad: Left Stick X, Left Shoulder" }, EngineHost.GuiLines);
        Press("Left Shoulder", false);
        // 4.1 s after the shoulder is released, emission must be off and the first GUI line empty.
        Seconds(4.1f);
        Assert.False(test.Particles.emission.enabled);
        Assert.Equal("", EngineHost.GuiLines[0]);
    }
}
