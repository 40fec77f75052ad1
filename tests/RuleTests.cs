// The rules, branches and error paths the jobs rest on, grouped by the class that holds them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static Play;

public class ShipRules : Checked
{
    /// <summary>
    /// Drives TargetKilled by hand from hp 5. The first 25 points lift hp to 9 and show "Health
    /// UP!". The next 4 points heal nothing, and 1 more reaches 10, so points carry over between
    /// kills. Points scored at full hp are not saved for later, because after dropping to 5 a
    /// 9-point kill leaves hp unchanged. A copy taken after the menu template's PointsForHp is set
    /// to 0 never heals.
    /// </summary>
    [Fact]
    public void HealCountdownRefillsPerPointsForHpAndIsNotBankedAtFullHp()
    {
        Round();
        var ship = Ship(0);
        ship.Hp = 5;
        ship.TargetKilled(25, null);
        Assert.Equal(9, ship.Hp);
        Assert.Contains("Health UP!", Texts());
        ship.TargetKilled(4, null);
        Assert.Equal(9, ship.Hp);
        ship.TargetKilled(1, null);
        Assert.Equal(10, ship.Hp);
        ship.TargetKilled(10, null);
        ship.Hp = 5;
        ship.TargetKilled(9, null);
        Assert.Equal(5, ship.Hp);
        // This edits the shared menu template, so it only reaches ships copied from it afterwards,
        // like noHeal below, and not the ship already in play.
        UIMainMenuController.S.Ships[0].PointsForHp = 0;
        var noHeal = Utils.Clone(UIMainMenuController.S.Ships[0]);
        noHeal.Hp = 5;
        noHeal.TargetKilled(25, null);
        Assert.Equal(5, noHeal.Hp);
    }

    /// <summary>
    /// The hp label stays white at 4 and turns red at 3 and below. Hp 1 keeps the game running,
    /// while -2 ends it and names the destroyed ship in the GameState text. Setting hp to 20
    /// afterwards displays "10", which is the cap.
    /// </summary>
    [Fact]
    public void HpAtOrBelowZeroLosesAndLowHpIsCritical()
    {
        Round();
        var ship = Ship(1);
        ship.DisplayName = "B";
        ship.Hp = 4;
        // DisplayName is set first because the label is looked up as "Hp" plus that name.
        Assert.Equal(Color.white, Label("HpB").color);
        ship.Hp = 3;
        Assert.Equal(Color.red, Label("HpB").color);
        ship.Hp = 1;
        Assert.False(GM.GameOver);
        ship.Hp = -2;
        Assert.True(GM.GameOver);
        Assert.Equal("YOU LOSE!\nB got destroyed!", Label("GameState").text);
        ship.Hp = 20;
        Assert.Equal("10", Label("HpB").text);
    }

    /// <summary>
    /// A rock and a mine touching ship 0 in the same step cost 2 hp and one TimesHit, not the sum
    /// of both. With vibration off, the left motor stays at 0. A rock arriving straight after does
    /// nothing and stays active, because the ship is invulnerable. Within 2 seconds the turret
    /// colour returns to its starting value and the next rock costs another 2.
    /// </summary>
    [Fact]
    public void HitsOfOneFrameDealTheLargestDamageOnceThenTheShipIsInvulnerable()
    {
        Round();
        GameManager.EnableVibration = false;
        // Taken before any hit, so the later check proves the hit tint has worn off.
        var colour = Ship(0).Turrets[0].Sprite.color;
        Spawn(Rock, -3, -1.6f);
        Spawn(Mine, -2.6f, -1.7f);
        Step();
        Assert.Equal(new[] { 8, 1 }, new[] { Ship(0).Hp, Ship(0).TimesHit });
        Assert.Equal(0, Pad.vibrationLeftMotor);
        var rock = Spawn(Rock, -3, -1.6f);
        Step();
        Assert.True(rock.gameObject.activeSelf && Ship(0).Hp == 8);
        // The ignored rock would otherwise still be touching the ship when the invulnerability
        // ends.
        rock.gameObject.SetActive(false);
        Seconds(2);
        Assert.Equal(colour, Ship(0).Turrets[0].Sprite.color);
        Spawn(Rock, -3, -1.6f);
        Step();
        Assert.Equal(new[] { 6, 2 }, new[] { Ship(0).Hp, Ship(0).TimesHit });
    }

    /// <summary>
    /// Ship b placed next to a is pushed out to about 1 unit, and placed far away it is pulled back
    /// to about 7. Both ships set to y 10 end at y 3.5, rounded to two places, so the move rect
    /// limits both axes.
    /// </summary>
    [Fact]
    public void ShipsPushApartArePulledInPastMaxLengthAndClampedToTheMoveRect()
    {
        Round();
        Transform a = Ship(0).transform, b = Ship(1).transform;
        b.position = new Vector3(-2.8f, -2.5f, 0);
        Seconds(1);
        Assert.InRange(Vector2.Distance(a.position, b.position), 0.95f, 1.05f);
        b.position = new Vector3(6, -2.5f, 0);
        Seconds(1);
        Assert.InRange(Vector2.Distance(a.position, b.position), 6.9f, 7.05f);
        a.position = new Vector3(-1, 10, 0);
        b.position = new Vector3(1, 10, 0);
        Seconds(1);
        Assert.Equal(new[] { 3.5f, 3.5f }, new[] { a.position.y, b.position.y }.Select(y => (float)System.Math.Round(y, 2)));
    }

    /// <summary>
    /// The setup lambda runs before the round starts, so rubber-band movement is on and vertical
    /// movement is off from the first frame. After 2 seconds of holding both stick axes, ship 0
    /// sits at x -1 but keeps y -2.5. Ship 1, which gets no input, stays at x 3.
    /// </summary>
    [Fact]
    public void RubberBandFollowsTheStickAroundItsPositionAndVerticalCanBeOff()
    {
        Round(() => { GM.UseRubberBandMovement = true; GM.CanMoveVertical = false; });
        Press("Left Stick X");
        Press("Left Stick Y");
        Seconds(2);
        Assert.Equal(-1, Ship(0).transform.position.x, 0.05);
        Assert.Equal(-2.5, Ship(0).transform.position.y, 0.01);
        Assert.Equal(3, Ship(1).transform.position.x, 0.01);
    }
}

public class TurretRules : Checked
{
    /// <summary>
    /// Holding fire empties the clip and starts a reload. After 0.9 s the clip is still empty, and
    /// by 1.1 s it is refilled to 10 and one or two shots have been fired again. OnReload reports
    /// values that start near 1 and never rise, so it counts down what is left. Releasing fire on a
    /// partly empty clip starts a reload. Pressing again cancels that reload and fires one shot
    /// from the bullets kept. A full reload after release ends at 10.
    /// </summary>
    [Fact]
    public void ClipEmptiesThenReloadsAndFiringCancelsAReloadKeepingTheRest()
    {
        Round();
        var t = Ship(0).Turrets[0];
        var progress = new List<float>();
        t.OnReload.AddListener(progress.Add);
        Press("Left Shoulder");
        // The 300-step cap stops the test from hanging if the clip never empties.
        for (int i = 0; i < 300 && t.BulletsInClip > 0; i++) Step();
        Assert.True(t.IsReloading && t.IsEmpty);
        Seconds(0.9f);
        Assert.Equal(0, t.BulletsInClip);
        Seconds(0.2f);
        Assert.InRange(t.BulletsInClip, 8, 9);
        var reload = progress.Where(p => p > 0).ToArray();
        Assert.InRange(reload.First(), 0.95f, 1f);
        Assert.Equal(reload.OrderByDescending(p => p), reload);
        Press("Left Shoulder", false);
        Seconds(0.3f);
        var kept = t.BulletsInClip;
        Assert.True(t.IsReloading);
        Press("Left Shoulder");
        Step();
        Assert.False(t.IsReloading);
        Assert.Equal(kept - 1, t.BulletsInClip);
        Press("Left Shoulder", false);
        Seconds(1.1f);
        Assert.Equal(10, t.BulletsInClip);
    }

    /// <summary>
    /// Clip size 0 with a 1 s reload, or clip size 2 with a zero reload, both give 8 bullets in 0.6
    /// s of fire and never enter a reload.
    /// </summary>
    [Theory]
    [InlineData(0, 1f)]
    [InlineData(2, 0f)]
    public void UnlimitedClipOrInstantReloadNeverWaits(int clip, float reload)
    {
        Round(() => { var t = UIMainMenuController.S.Turrets[0]; t.ClipSize = clip; t.ReloadTime = reload; });
        Press("Left Shoulder");
        Seconds(0.6f);
        Assert.Equal(8, Bullets().Length);
        Assert.False(Ship(0).Turrets[0].IsReloading);
    }

    /// <summary>
    /// While both shoulders are held, neither ship fires. Releasing the left one lets ship 1 fire
    /// at once, and both new bullets belong to it. A rock placed at (0, -2.3) leaves ship 0's LAZOR
    /// collider disabled. Ship 0 then fires nothing for the next 0.5 s but does fire within 1.1 s.
    /// </summary>
    [Fact]
    public void AShipHoldsFireWhileItsPartnerFiresAndWhileTheLazorIsDown()
    {
        Round();
        Press("Left Shoulder");
        Press("Right Shoulder");
        Seconds(0.2f);
        Assert.Empty(Bullets());
        Press("Left Shoulder", false);
        Step();
        Assert.Equal(new[] { Ship(1), Ship(1) }, Bullets().Select(b => b.GetShip()));
        Press("Right Shoulder", false);
        Spawn(Rock, 0, -2.3f);
        Seconds(1);
        Assert.False(Ship(0).LAZOR.Collider.enabled);
        Press("Left Shoulder");
        Seconds(0.5f);
        Assert.Empty(Bullets());
        Seconds(0.6f);
        Assert.NotEmpty(Bullets());
    }

    /// <summary>
    /// A single one-step shot is gone after 1 s. No RandomPitch component exists anywhere, so
    /// leaving at the top border spawned no hit effect carrying one.
    /// </summary>
    [Fact]
    public void BulletsRetireAtTheTopBorderWithoutAHitEffect()
    {
        Round();
        Press("Left Shoulder");
        Step();
        Press("Left Shoulder", false);
        Seconds(1);
        Assert.Empty(Bullets());
        Assert.Empty(Object.FindObjectsOfType<RandomPitch>());
    }
}

public class ObstacleRules : Checked
{
    /// <summary>
    /// The hitter sits at (100, 100) so that only the direct GetHit calls reach the rock. A rock
    /// has 2 hp. A Player tag leaves it at 2, and each Bullet hit removes 1, so the second Bullet
    /// hit kills it. Spawning reuses that pooled instance, so rock is active again at full hp, and
    /// a Border hit removes it at once. With an InspectorShipReference naming ship 1, the Bullet
    /// kill awards 3 points to ship 1 only. It also counts the kill under the prefab's instance id.
    /// A rock with no DmgTags ignores hits.
    /// </summary>
    [Fact]
    public void DmgTagsDecideDamageRewardAndDeath()
    {
        Round();
        var hitter = new GameObject("Hitter").AddComponent<CircleCollider2D>();
        hitter.transform.position = new Vector3(100, 100, 0);
        var rock = Spawn(Rock, 50, 0);
        hitter.tag = "Player";
        rock.GetHit(hitter);
        Assert.Equal(2, rock.Hp);
        hitter.tag = "Bullet";
        rock.GetHit(hitter);
        Assert.Equal(1, rock.Hp);
        rock.GetHit(hitter);
        Assert.False(rock.gameObject.activeSelf);
        Assert.Equal(2, Spawn(Rock, 50, 0).Hp);
        hitter.tag = "Border";
        rock.GetHit(hitter);
        Assert.False(rock.gameObject.activeSelf);
        // SetField writes the private _ship field, because the test has no other way to give the
        // hitter a ship.
        EngineHost.SetField(hitter.gameObject.AddComponent<InspectorShipReference>(), "_ship", Ship(1));
        hitter.tag = "Bullet";
        Spawn(Rock, 50, 0);
        Step();
        rock.GetHit(hitter);
        rock.GetHit(hitter);
        Assert.Equal(new[] { 0, 3, 1 }, new[] { Ship(0).Score, Ship(1).Score, Ship(1).TypeKillCounter[Rock.GetInstanceID()] });
        Assert.Equal(2, Texts().Count(t => t == "+3"));
        var bare = Spawn(Rock, 50, 0);
        bare.DmgTags = new Obstacle.DamageTag[0];
        var hp = bare.Hp;
        bare.GetHit(hitter);
        Assert.Equal(hp, bare.Hp);
    }
}

public class GameManagerRules : Checked
{
    /// <summary>
    /// Invariant formatting with two decimals keeps the expected strings the same on any locale.
    /// </summary>
    static string R(Rect r) => System.FormattableString.Invariant($"{r.x:0.00} {r.y:0.00} {r.width:0.00} {r.height:0.00}");

    /// <summary>
    /// Setting BorderPadding to (1, 2, 3, 4) changes nothing until GetMoveRect(true) recalculates.
    /// After that, x stays -7.89, width loses 2, y rises by 1 and height loses 4. OnResize fires
    /// once across both recalculating calls. With UsePadding off, the stored MoveRect is shifted by
    /// the manager's position: (-5, -5) plus (1, 2) gives (-4, -3).
    /// </summary>
    [Fact]
    public void MoveRectIsTheScreenLessItsPaddingOrTheMoveRectOffsetByThePosition()
    {
        Scene(pad: false);
        var gm = GM;
        Assert.Equal("-7.89 -4.00 15.78 8.00", R(gm.GetMoveRect()));
        var resized = 0;
        UnityAction count = () => resized++;
        GameManager.OnResize.AddListener(count);
        gm.BorderPadding = new Vector4(1, 2, 3, 4);
        Assert.Equal("-7.89 -4.00 15.78 8.00", R(gm.GetMoveRect()));
        Assert.Equal("-7.89 -3.00 13.78 4.00", R(gm.GetMoveRect(true)));
        gm.GetMoveRect(true);
        GameManager.OnResize.RemoveListener(count);
        Assert.Equal(1, resized);
        gm.UsePadding = false;
        gm.MoveRect = new Rect(-5, -5, 10, 10);
        gm.transform.position = new Vector3(1, 2, 0);
        Assert.Equal("-4.00 -3.00 10.00 10.00", R(gm.GetMoveRect(true)));
    }

    /// <summary>
    /// Five ships are built from one template, with names S0, S0, S1, S1, S2. The odd-indexed ships
    /// take AltColor. Ships 0–1 and 2–3 each share one LAZOR, whose ShipStartIndex is the first
    /// ship of the pair. The fifth ship has no partner and gets none.
    /// </summary>
    [Fact]
    public void LazorsArePairedAnOddLastShipGetsNoneAndOddTwinsTheAltColour()
    {
        Scene(pad: false);
        var gm = GM;
        var menu = UIMainMenuController.S;
        var settings = ScriptableObject.CreateInstance<GameSettings>();
        settings.Init(5);
        for (int i = 0; i < 5; i++)
        {
            settings.Ships[i] = menu.Ships[0];
            settings.Names[i] = "S" + i / 2;
            settings.Turrets[i] = new[] { menu.Turrets[0] };
        }
        settings.LAZOR = menu.LAZOR;
        // SetupGame needs one UI display per ship, so the single display is repeated five times.
        gm.ShipUIDisplays = Enumerable.Repeat(gm.ShipUIDisplays[0], 5).ToArray();
        gm.SetupGame(settings);
        Assert.Equal(new[] { false, true, false, true, false }, Enumerable.Range(0, 5).Select(i => Ship(i).ShipSprite.color == Ship(i).AltColor));
        Assert.Same(Ship(0).LAZOR, Ship(1).LAZOR);
        Assert.Same(Ship(2).LAZOR, Ship(3).LAZOR);
        Assert.NotSame(Ship(0).LAZOR, Ship(2).LAZOR);
        Assert.Equal(new[] { 0, 2 }, new[] { Ship(1).LAZOR.ShipStartIndex, Ship(3).LAZOR.ShipStartIndex });
        Assert.Null(Ship(4).LAZOR);
    }

    /// <summary>
    /// A default round has two Falcons, coloured (0.2, 0.6, 1) and white. Returning to the menu and
    /// pressing Play again leaves the old rock inactive and removes the old floating text. Exactly
    /// two ships and one LAZOR remain, so nothing from the earlier round is kept.
    /// </summary>
    [Fact]
    public void NewRoundClearsTheOldOneAndTwinShipsGetTheAltColour()
    {
        Round();
        Assert.Equal(new[] { "Falcon", "Falcon" }, new[] { Ship(0).DisplayName, Ship(1).DisplayName });
        Assert.Equal(new[] { new Color(0.2f, 0.6f, 1f), Color.white }, new[] { Ship(0).ShipSprite.color, Ship(1).ShipSprite.color });
        var rock = Spawn(Rock, 0, 3);
        FloatingTextManager.S.Create("old", Color.white, Vector3.zero, 60, 0);
        StateManager.S.SetMenuState();
        Seconds(2.1f);
        UIMainMenuController.S.Play();
        Seconds(1.2f);
        Assert.False(rock.gameObject.activeSelf);
        Assert.DoesNotContain("old", Texts());
        Assert.Equal(2, GM.ShipContainer.GetComponentsInChildren<ShipController>().Length);
        Assert.Single(GM.ShipContainer.GetComponentsInChildren<LAZOR>());
    }

    /// <summary>
    /// Tapping B delivers "Cancel" to Events[0]. The tap made while Cancel is prevented is dropped,
    /// so only two names arrive. Preventing Pause does not stop Start from opening the pause menu.
    /// </summary>
    [Fact]
    public void InputEventsFireWithTheActionNameUnlessPreventedButPauseIgnoresPrevention()
    {
        Scene();
        var names = new List<string>();
        GM.Events[0].Event.AddListener(names.Add);
        // Press and release each get their own step, so every tap is a full down-up over two
        // frames.
        void Tap(string element) { Press(element); Step(); Press(element, false); Step(); }
        Tap("B");
        GM.PreventInputAction("Cancel", true);
        Tap("B");
        GM.PreventInputAction("Cancel", false);
        Tap("B");
        Assert.Equal(new[] { "Cancel", "Cancel" }, names);
        GM.PreventInputAction("Pause", true);
        Tap("Start");
        Assert.True(UIPauseMenuController.S.IsOpen);
    }
}

public class StateManagerRules : Checked
{
    /// <summary>
    /// A menu request while already in the menu starts no transition, and its callback never runs.
    /// A Play request made mid-way through the game-over transition replaces it, so "over" never
    /// runs and Play is reached. SetState without a transition switches straight to Menu and shows
    /// the title before the call returns.
    /// </summary>
    [Fact]
    public void SameStateIsIgnoredTheNewestRequestWinsAndNoTransitionSwitchesAtOnce()
    {
        Scene(pad: false);
        Seconds(1.1f);
        var sm = StateManager.S;
        var ran = new List<string>();
        sm.SetMenuState(() => ran.Add("menu"));
        Step();
        Assert.False(sm.InTransition);
        sm.SetGameOverState(() => ran.Add("over"));
        Seconds(0.5f);
        sm.SetState(StateManager.State.Play, true, () => ran.Add("play"));
        Seconds(2.2f);
        Assert.Equal(StateManager.State.Play, sm.CurrentState);
        sm.SetState(StateManager.State.Menu, false, () => ran.Add("now"));
        Assert.Equal(StateManager.State.Menu, sm.CurrentState);
        Assert.True(Shown("Title"));
        Assert.Equal(new[] { "play", "now" }, ran);
    }

    /// <summary>
    /// With a 2 s transition, Amount is read after the game-over change and the menu request
    /// follows. One step later Amount has moved on by 2/120 from that value, rather than starting
    /// again from an end. The scene is then rebuilt with StartState None, and a later menu request
    /// still transitions to the title.
    /// </summary>
    [Fact]
    public void ACloseGoesOnFromAnInterruptedOpenAndAStartWithNoStateCanTransition()
    {
        Scene(pad: false);
        Seconds(1.1f);
        var sm = StateManager.S;
        sm.TransitionTime = 2;
        sm.SetGameOverState();
        Seconds(3);
        var half = sm.Transition.GetFloat("Amount");
        sm.SetMenuState();
        Step();
        Assert.Equal(half + 2 / 120f, sm.Transition.GetFloat("Amount"), 0.005);
        GameScene.Build();
        StateManager.S.StartState = StateManager.State.None;
        Seconds(1.1f);
        StateManager.S.SetMenuState();
        Seconds(2.1f);
        Assert.True(Shown("Title"));
    }
}

public class PoolRules : Checked
{
    /// <summary>
    /// In a fixed pool of 2, a third request returns null while both items are busy, and freeing a
    /// hands back a itself. Create(1) does not shrink the pool. Create(3) grows it to 3, of which a
    /// and the new item are available. An expandable pool whose items are always busy adds one item
    /// per request: 1 grows to 3 after two requests.
    /// </summary>
    [Fact]
    public void PoolReusesTheFirstFreeItemAndGrowsOnlyWhenExpandable()
    {
        var busy = new HashSet<object>();
        var pool = new Pool<object>(() => new object(), busy.Contains, 2, false);
        var a = pool.GetInstance();
        busy.Add(a);
        busy.Add(pool.GetInstance());
        Assert.Null(pool.GetInstance());
        busy.Remove(a);
        Assert.Same(a, pool.GetInstance());
        pool.Create(1);
        Assert.Equal(2, pool.GetCount());
        pool.Create(3);
        Assert.Equal(new[] { 3, 2 }, new[] { pool.GetCount(), pool.GetAvailableCount() });
        var growing = new Pool<object>(() => new object(), _ => true, 1);
        growing.GetInstance();
        growing.GetInstance();
        Assert.Equal(3, growing.GetCount());
    }

    /// <summary>
    /// Reserving 3 inactive rock copies and then asking for 2 keeps 3. Copies are handed out in
    /// order and tagged with the prefab's instance id. Killing a copy deactivates it, and handing
    /// it out again re-enables its collider. A fourth active request grows the pool to 4.
    /// ReclaimAll deactivates them all. Requests made by GameObject and by component share one
    /// pool. A fixed pool of 1 returns null while its item is in use.
    /// </summary>
    [Fact]
    public void PoolManagerReservesReusesReclaimsAndReinitialises()
    {
        Scene(pad: false);
        var pm = PoolManager.S;
        pm.ReservePool(Rock, 3, true);
        pm.ReservePool(Rock, 2);
        var copies = pm.GetComponentsInChildren<Obstacle>(true);
        Assert.Equal(3, copies.Length);
        Assert.Empty(Object.FindObjectsOfType<Obstacle>());
        var a = pm.GetPooledInstance(Rock);
        Assert.Same(copies[0], a);
        Assert.Equal(Rock.GetInstanceID(), a.GetComponent<PoolData>().PoolIndex);
        a.Kill(null, false);
        Assert.False(a.gameObject.activeSelf);
        Assert.Same(a, pm.GetPooledInstance(Rock));
        Assert.True(a.GetComponent<Collider2D>().enabled);
        for (int i = 0; i < 3; i++) pm.GetPooledInstance(Rock);
        Assert.Equal(4, pm.GetComponentsInChildren<Obstacle>(true).Length);
        pm.ReclaimAll(Rock.GetInstanceID());
        Assert.Empty(Object.FindObjectsOfType<Obstacle>());
        var hit = UIMainMenuController.S.Turrets[0].GetComponentsInChildren<TurretBarrel>(true)[0].BulletType.HitPrefab;
        var go = pm.GetPooledInstanceGO(hit.gameObject);
        go.SetActive(false);
        Assert.Same(go.transform, pm.GetPooledInstance(hit));
        pm.GetPooledInstanceGO(Mine.gameObject, 1, false);
        Assert.Null(pm.GetPooledInstanceGO(Mine.gameObject, 1, false));
    }
}

public class DispatcherRules : Checked
{
    /// <summary>
    /// A zero delay runs at once and returns null. At time scale 0, neither scaled nor unscaled
    /// delays run on the first step. After time passes with WaitUntil's condition set, the
    /// two-frame action, the wait and the unscaled delay have all run, but the scaled one has not.
    /// The stopped delay never runs. The scaled delay runs only after time scale returns to 1.
    /// </summary>
    [Fact]
    public void DelaysKeepTheirClockFramesAreCountedAndStopCancels()
    {
        Scene(pad: false);
        var done = new List<string>();
        Assert.Null(Dispatcher.DelayedAction(() => done.Add("now"), 0));
        Dispatcher.DelayedAction(() => done.Add("scaled"), 0.5f);
        Dispatcher.DelayedAction(() => done.Add("unscaled"), 0.5f, true);
        Dispatcher.NextFrameAction(() => done.Add("frame2"), 2);
        Dispatcher.Stop(Dispatcher.DelayedAction(() => done.Add("stopped"), 0.1f));
        var go = false;
        Dispatcher.WaitUntil(() => done.Add("until"), () => go);
        TimeManager.timeScale = 0;
        Step();
        Assert.Equal(new[] { "now" }, done);
        Step();
        go = true;
        Seconds(1);
        Assert.Equal(new[] { "now", "frame2", "until", "unscaled" }, done);
        TimeManager.timeScale = 1;
        Seconds(0.6f);
        Assert.Equal("scaled", done.Last());
    }

    /// <summary>
    /// A 0.1 s lerp first reports 1/6. That matches six steps of 1/60 s. It then reports six or
    /// seven rising values and ends exactly at 1. A zero-length lerp reports only 1.
    /// </summary>
    [Fact]
    public void LerpReportsRisingProgressAndEndsAtOne()
    {
        Scene(pad: false);
        var seen = new List<float>();
        var zero = new List<float>();
        Dispatcher.LerpAction(seen.Add, 0.1f);
        Dispatcher.LerpAction(zero.Add, 0);
        Seconds(0.2f);
        Assert.Equal(1 / 6.0, seen[0], 0.001);
        Assert.Equal(seen.OrderBy(f => f), seen);
        Assert.InRange(seen.Count, 6, 7);
        Assert.Equal(1f, seen.Last());
        Assert.Equal(new[] { 1f }, zero);
    }
}

public class SceneEffectRules : Checked
{
    /// <summary>
    /// The second 0.3 s shake at 0.2 s keeps the shaker active at 0.4 s, past the first call's end.
    /// It has stopped by 0.6 s. With EnableScreenShake off, a shake never activates.
    /// </summary>
    [Fact]
    public void CameraShakeIsExtendedByEachCallAndCanBeSwitchedOff()
    {
        Scene(pad: false);
        var shaker = GM.MainCam.GetComponent<Shaker>();
        GM.ShakeCamera(0.3f);
        Seconds(0.2f);
        GM.ShakeCamera(0.3f);
        Seconds(0.2f);
        Assert.True(shaker.Active);
        Seconds(0.2f);
        Assert.False(shaker.Active);
        GM.EnableScreenShake = false;
        GM.ShakeCamera(0.3f);
        Assert.False(shaker.Active);
    }

    /// <summary>
    /// The object is set up while inactive with position (2, 3) and a 30° tilt. A 5° rotate shake
    /// keeps the angle within 25–35. Deactivating it returns the position to (2, 3).
    /// </summary>
    [Fact]
    public void ShakersKeepTheRestPoseTheyStartIn()
    {
        Scene(pad: false);
        var rest = new GameObject("Rest");
        rest.transform.localPosition = new Vector3(2, 3, 0);
        rest.transform.localEulerAngles = new Vector3(0, 0, 30);
        rest.SetActive(false);
        rest.AddComponent<Shaker>();
        var tilt = rest.AddComponent<RotateShaker>();
        tilt.Active = true;
        tilt.ShakeOffset = new Vector3(0, 0, 5);
        rest.SetActive(true);
        Step();
        Assert.InRange(rest.transform.localEulerAngles.z, 25, 35);
        rest.SetActive(false);
        Assert.Equal(new Vector2(2, 3), (Vector2)rest.transform.localPosition);
    }
}

public class OptionRules : Checked
{
    /// <summary>
    /// The stored selection "2|1|0|3|9" is read as the pairs (2, 1) and (0, 3), and the unpaired 9
    /// is dropped. A stored vibration value of 2 reads as false. Saving joins the pairs with bars.
    /// A null selection leaves the stored string as it was. GetLastName returns the saved "SAVED"
    /// rather than the unsaved "NEW" set in memory.
    /// </summary>
    [Fact]
    public void SelectionIsStoredAsShipTurretPairsJoinedByBars()
    {
        Scene(() => { PlayerPrefs.SetString("g001-16/Selection", "2|1|0|3|9"); PlayerPrefs.SetInt("g001-16/EnableVibration", 2); }, false);
        var o = OptionSettingsManager.S;
        Assert.Equal(new[] { 2, 1, 0, 3 }, o.Data.selection.SelectMany(s => (int[])s));
        Assert.False(o.Data.enableVibration);
        o.Data.selection[0] = new[] { 1, 2 };
        o.SaveOptions();
        Assert.Equal("1|2|0|3", PlayerPrefs.GetString("g001-16/Selection"));
        o.Data.selection = null;
        o.Data.lastName = "SAVED";
        o.SaveOptions();
        o.Data.lastName = "NEW";
        Assert.Equal("1|2|0|3", PlayerPrefs.GetString("g001-16/Selection"));
        Assert.Equal("SAVED", o.GetLastName());
    }
}
