// The example's scene: what the Unity scene, its prefabs and assets would hold, built in code.
using System.Collections.Generic;
using Database;
using Rewired;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static class GameScene
{
    /// <summary>
    /// Written into the DatabaseController's private _phpController field during Build.
    /// </summary>
    public const string ServerAddress = "http://127.0.0.1:8765/DatabaseController.php";

    /// <summary>
    /// Declares the pad layout, the actions and each player's maps: player 0 plays on the left stick
    /// and shoulder, player 1 on the right ones, Start pauses, the system player holds the UI map.
    /// </summary>
    public static void SetupInput()
    {
        // Setup(2) clears the pad layout, the actions, the players and both controller event
        // handlers, then creates players 0 and 1 plus the system player. It must run before any
        // component subscribes to those events, which is why Build calls it before the scene is
        // activated.
        ReInput.Setup(2);
        foreach (var axis in new[] { "Left Stick X", "Left Stick Y", "Right Stick X", "Right Stick Y" })
            ReInput.controllers.AddLayoutElement(axis, ControllerElementType.Axis);
        foreach (var button in new[] { "Left Shoulder", "Right Shoulder", "Start", "A", "B" })
            ReInput.controllers.AddLayoutElement(button, ControllerElementType.Button);
        // Actions get ids in declaration order (Horizontal 0, Vertical 1, Fire 2, Pause 3, Submit
        // 4, Cancel 5). All of them must exist before the maps below, because AddMap looks each
        // action up by name.
        ReInput.mapping.AddAction("Horizontal", InputActionType.Axis);
        ReInput.mapping.AddAction("Vertical", InputActionType.Axis);
        foreach (var action in new[] { "Fire", "Pause", "Submit", "Cancel" })
            ReInput.mapping.AddAction(action, InputActionType.Button);
        // Both players get the same map with the side swapped. For i = 0, Horizontal reads "Left
        // Stick X" and Fire reads "Left Shoulder". Pause on Start and Cancel on B are the same for
        // both players.
        for (int i = 0; i < 2; i++)
        {
            var side = i == 0 ? "Left" : "Right";
            ReInput.players.GetPlayer(i).controllers.maps.AddMap("Default", true, new Dictionary<string, string> {
                { "Horizontal", side + " Stick X" }, { "Vertical", side + " Stick Y" },
                { "Fire", side + " Shoulder" }, { "Pause", "Start" }, { "Cancel", "B" } });
        }
        // The system player gets its own UI map. B is bound to Cancel here as well as in both
        // player maps.
        ReInput.players.GetSystemPlayer().controllers.maps.AddMap("UI", true, new Dictionary<string, string> {
            { "Submit", "A" }, { "Cancel", "B" } });
    }

    /// <summary>
    /// Builds the game scene inactive, wires it as the inspector would, then activates it.
    /// </summary>
    public static void Build()
    {
        EngineHost.NewScene();
        SetupInput();
        // The root stays inactive while everything is wired, so no child component runs Awake or
        // OnEnable with its fields still unset. The SetActive(true) at the end wakes them all at
        // once.
        var root = new GameObject("Scene");
        root.SetActive(false);
        var r = root.transform;

        // The Shaker moves its object in local x/y with z 0, so the camera sits in a rig that holds z.
        var rig = new GameObject("CameraRig").transform;
        rig.SetParent(r);
        rig.position = new Vector3(0, 0, -10);
        var camera = Add<Camera>("Main Camera", rig);
        // Add keeps the new object's world position, which left the camera at the world origin, at
        // local z 10 under the rig. Resetting the local position puts it at the rig's z of -10.
        camera.transform.localPosition = Vector3.zero;
        var shaker = camera.gameObject.AddComponent<Shaker>();
        shaker.ShakeSpeed = 30;
        shaker.UseUnscaledTime = true;

        Add<PoolManager>("PoolManager", r);
        Add<Dispatcher>("Dispatcher", r);
        Add<TimeManager>("TimeManager", r);
        Add<UIManager>("UIManager", r);
        Add<InputHandler>("InputHandler", r);
        Add<HighscoreManager>("HighscoreManager", r);
        var database = Add<DatabaseController>("DatabaseController", r);
        // The connection settings are private fields, so they are written by name, as the
        // inspector would set them.
        EngineHost.SetField(database, "_phpController", ServerAddress);
        EngineHost.SetField(database, "_dbHost", "127.0.0.1");
        EngineHost.SetField(database, "_dbName", "highscores");
        EngineHost.SetField(database, "_dbUser", "game");
        EngineHost.SetField(database, "_dbPass", "game");
        // Program reads masterVolume, musicVolume and sfxVolume back from this mixer after
        // applying options.
        Add<OptionSettingsManager>("OptionSettingsManager", r).MasterMixer = new AudioMixer { name = "Master" };
        // Prefabs come from EngineHost.NewPrefab and, with a null parent, are not placed under the
        // scene root.
        Add<FloatingTextManager>("FloatingTextManager", r).TextPrefab = PrefabWith<Text>("FloatingText", null);
        var listener = Add<JoystickListener>("JoystickListener", r);
        listener.InfoLabel = Label("ControllerInfo", r, "");

        // State roots: StateManager shows one of them at a time.
        var menu = new GameObject("Menu").transform;
        menu.SetParent(r);
        var play = new GameObject("Play").transform;
        play.SetParent(r);
        var gameOver = new GameObject("GameOver").transform;
        gameOver.SetParent(r);
        // The hint "type play" refers to the host's play command.
        Label("Title", menu, "MAIN MENU - type play");
        Add<DisableWithOnlineHighscore>("OfflineHint", menu);

        var state = Add<StateManager>("StateManager", r);
        state.StartState = StateManager.State.Menu;
        state.Transition = Add<Animator>("Transition", r);
        state.TransitionCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        state.TransitionTime = 1f;
        state.MenuStateElements = new[] { menu.gameObject };
        state.PlayStateElements = new[] { play.gameObject };
        state.GameOverStateElements = new[] { gameOver.gameObject };
        // ExecuteOnAwake is set on the opener, whose Awake, like every other, waits for the root's
        // SetActive(true). Its Event is wired to state.TransitionOpen.
        var opener = state.gameObject.AddComponent<SimpleEvent>();
        opener.ExecuteOnAwake = true;
        UnityEventTools.AddVoidPersistentListener(opener.Event, state.TransitionOpen);

        var start = Add<StartSequence>("StartSequence", r);
        start.CountdownLabel = Label("Countdown", play, "");
        var lose = Add<LoseSequence>("LoseSequence", r);
        lose.LoseAudio = lose.gameObject.AddComponent<AudioSource>();
        lose.gameObject.AddComponent<PitchByTimeScale>();

        var pause = Add<UIPauseMenuController>("PauseMenuController", r);
        // The pause menu is only a text label. It is kept inactive, so the host reports it hidden
        // until something activates it.
        pause.Menu = Label("PauseMenu", r, "PAUSED - type resume").gameObject;
        pause.Menu.SetActive(false);

        var over = Add<UIGameOverController>("GameOverController", r);
        over.ScoreLabel = Label("FinalScore", gameOver, "");
        over.NameField = Add<InputField>("NameField", gameOver);
        // onEndEdit passes the typed string to Submit. The host's name command sets the field text
        // and then invokes this event directly.
        UnityEventTools.AddPersistentListener(over.NameField.onEndEdit, over.Submit);
        over.RowContainer = new GameObject("Rows").transform;
        over.RowContainer.SetParent(gameOver);
        // The row prefab carries its label and value as child prefabs, attached by PrefabWith with
        // their local pose kept.
        over.RowPrefab = PrefabWith<DescriptionElement>("Row", null);
        over.RowPrefab.Label = PrefabWith<Text>("RowLabel", over.RowPrefab.transform);
        over.RowPrefab.Value = PrefabWith<Text>("RowValue", over.RowPrefab.transform);

        var game = Add<GameManager>("GameManager", r);
        game.MainCam = camera;
        game.UsePadding = true;
        game.ShipContainer = new GameObject("Ships").transform;
        game.ShipContainer.SetParent(play);
        game.UseAltColors = true;
        game.HorizontalAction = "Horizontal";
        game.VerticalAction = "Vertical";
        game.FireAction = "Fire";
        game.PauseAction = "Pause";
        // Two points mirrored about x = 0, both at y = -2.5.
        game.RBPositions = new[] { Point("RBLeft", r, -3, -2.5f), Point("RBRight", r, 3, -2.5f) };
        game.ShipUIDisplays = new[] { ShipDisplay("A", play), ShipDisplay("B", play) };
        game.Overlay = new GameObject("Overlay");
        game.Overlay.transform.SetParent(play);
        game.Overlay.SetActive(false);
        game.GamestateLabel = Label("GameState", play, "");
        var bannerShaker = game.GamestateLabel.gameObject.AddComponent<RotateShaker>();
        bannerShaker.ShakeOffset = new Vector3(0, 0, 5);
        bannerShaker.Active = true;
        UnityEventTools.AddVoidPersistentListener(game.OnLose, lose.Initiate);
        // The Cancel action (B in both player maps) is routed through GameManager.Events to
        // pause.Resume.
        game.Events = new[] { new GameManager.InputEvent { ActionName = "Cancel", Event = new StringEvent() } };
        UnityEventTools.AddVoidPersistentListener(game.Events[0].Event, pause.Resume);

        var spawner = Add<ObstacleSpawner>("ObstacleSpawner", r);
        spawner.transform.position = new Vector3(0, 5.5f, 0);
        // The spawner starts switched off, 5.5 units up, between the two borders at y = 7.5 and y
        // = -7.5.
        spawner.IsActive = false;
        spawner.SpawnInterval = 0.75f;
        // Rock has 2 hp, 2 damage and 3 score and falls straight. Mine has 1 hp, 1 damage and 1
        // score, and sways and rotates.
        spawner.SpawnList = new[] { Obstacle("Rock", 2, 2, 3, false), Obstacle("Mine", 1, 1, 1, true) };
        game.Spawner = spawner;
        // Only the bottom border carries the "Border" tag that the obstacles' DmgTags react to;
        // the top one is Untagged.
        Border("TopBorder", r, 7.5f, "Untagged");
        Border("BottomBorder", r, -7.5f, "Border");

        var mainMenu = Add<UIMainMenuController>("MainMenuController", r);
        // One hit-effect prefab with a sound and random pitch. The bullet's Spawner uses it, and
        // so does the barrel, as its HitPrefab.
        var hit = PrefabWith<SpriteRenderer>("Hit", null).transform;
        hit.gameObject.AddComponent<AudioSource>();
        hit.gameObject.AddComponent<RandomPitch>();
        var bullet = Bullet(hit);
        // A single turret with a clip of 10 and a 1 second reload.
        mainMenu.Turrets = new[] { Turret("Blaster", bullet, 10, 1f) };
        mainMenu.Ships = new[] { Ship("Falcon", new Color(0.2f, 0.6f, 1f)), Ship("Hawk", new Color(1f, 0.4f, 0.2f)) };
        mainMenu.LAZOR = Lazor();

        root.SetActive(true);
    }

    /// <summary>
    /// The new object starts at the world origin, and SetParent keeps that world position. Callers
    /// that need a different place set it afterwards.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    static Text Label(string name, Transform parent, string text)
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// The world position is set after parenting, so the point lands at (x, y, 0) whatever the
    /// parent's transform.
    /// </summary>
    static Transform Point(string name, Transform parent, float x, float y)
    {
        var point = new GameObject(name).transform;
        point.SetParent(parent);
        point.position = new Vector3(x, y, 0);
        return point;
    }

    /// <summary>
    /// Every name gets the side as a suffix. For example, side "A" gives ShipDisplayA with NameA,
    /// HpA and ScoreA labels.
    /// </summary>
    static UIShipDisplay ShipDisplay(string side, Transform parent)
    {
        var display = Add<UIShipDisplay>("ShipDisplay" + side, parent);
        display.NameLabel = Label("Name" + side, display.transform, "");
        display.HpLabel = Label("Hp" + side, display.transform, "");
        display.ScoreLabel = Label("Score" + side, display.transform, "");
        return display;
    }

    /// <summary>
    /// A 40 by 1 box collider centred at (0, y), tagged as given.
    /// </summary>
    static void Border(string name, Transform parent, float y, string tag)
    {
        var border = Add<BoxCollider2D>(name, parent);
        border.size = new Vector2(40, 1);
        border.transform.position = new Vector3(0, y, 0);
        border.gameObject.tag = tag;
    }

    /// <summary>
    /// With a parent, SetParent(parent, false) keeps the local pose, so the prefab sits at its
    /// parent's origin. With null it stays top-level.
    /// </summary>
    static T PrefabWith<T>(string name, Transform parent) where T : Component
    {
        var go = EngineHost.NewPrefab(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Every trigger entry goes first to the Spawner, which receives the collider and has Tags
    /// Enemy. It then goes to PoolElement.Disable, which runs whatever was hit. Persistent
    /// listeners run in the order they were added, so the hit effect spawns before the bullet is
    /// disabled.
    /// </summary>
    static Bullet Bullet(Transform hit)
    {
        var bullet = PrefabWith<Bullet>("Bullet", null);
        bullet.Speed = 12;
        bullet.Image = bullet.gameObject.AddComponent<SpriteRenderer>();
        bullet.gameObject.AddComponent<CircleCollider2D>().radius = 0.1f;
        var spawner = bullet.gameObject.AddComponent<Spawner>();
        spawner.Prefab = hit;
        spawner.Tags = new[] { "Enemy" };
        var relay = bullet.gameObject.AddComponent<TriggerEvent>();
        UnityEventTools.AddPersistentListener(relay.Event, spawner.ConditionalSpawn);
        UnityEventTools.AddVoidPersistentListener(relay.Event, bullet.gameObject.AddComponent<PoolElement>().Disable);
        return bullet;
    }

    /// <summary>
    /// Builds a turret prefab with one barrel child 0.8 units up, firing copies of the given bullet
    /// at 0.15 second intervals.
    /// </summary>
    static Turret Turret(string name, Bullet bullet, int clip, float reload)
    {
        var turret = PrefabWith<Turret>(name, null);
        turret.ClipSize = clip;
        turret.ReloadTime = reload;
        turret.ShootInterval = 0.15f;
        turret.Sprite = turret.gameObject.AddComponent<SpriteRenderer>();
        turret.BlinkSprites = new[] { turret.Sprite };
        var barrel = PrefabWith<TurretBarrel>("Barrel", turret.transform);
        barrel.transform.localPosition = new Vector3(0, 0.8f, 0);
        barrel.Recoil = 0.1f;
        barrel.BulletType = ScriptableObject.CreateInstance<BulletType>();
        barrel.BulletType.BulletPrefab = bullet;
        barrel.BulletType.Tag = "Bullet";
        barrel.BulletType.Color = Color.yellow;
        // Reads the hit prefab back from the bullet's Spawner, so the bullet and the barrel share
        // one effect.
        barrel.BulletType.HitPrefab = bullet.GetComponent<Spawner>().Prefab;
        return turret;
    }

    /// <summary>
    /// A Player-tagged ship prefab with a 0.5 radius collider. Its sprite child also serves as the
    /// look-rotation transform.
    /// </summary>
    static ShipController Ship(string name, Color color)
    {
        var ship = PrefabWith<ShipController>(name, null);
        ship.gameObject.tag = "Player";
        ship.gameObject.AddComponent<CircleCollider2D>().radius = 0.5f;
        ship.gameObject.AddComponent<AudioSource>();
        ship.gameObject.AddComponent<PanBasedOnCenter>();
        ship.MainColor = color;
        ship.AltColor = Color.white;
        ship.PushRadius = 0.5f;
        ship.PointsForHp = 10;
        ship.HpPerPoints = 2;
        ship.ShipSprite = PrefabWith<SpriteRenderer>("Sprite", ship.transform);
        ship.LookRotateTransform = ship.ShipSprite.transform;
        // The blink curve rises from 0.2 at time 0 to 1 at 0.5, the same as the LAZOR's.
        ship.BlinkAnimation = new AnimationCurve(new Keyframe(0, 0.2f), new Keyframe(0.5f, 1f));
        // Two turret slots at x = -0.3 and 0.3 and the LAZOR mount at x = 0, all 0.2 units up.
        ship.TurretSlots = new[] { Slot("SlotL", ship.transform, -0.3f), Slot("SlotR", ship.transform, 0.3f) };
        ship.LazorAttachment = Slot("LazorAttachment", ship.transform, 0);
        return ship;
    }

    /// <summary>
    /// An empty prefab object used as a mount point. It is parented with worldPositionStays false,
    /// then given its local position.
    /// </summary>
    static Transform Slot(string name, Transform parent, float x)
    {
        var slot = EngineHost.NewPrefab(name).transform;
        slot.SetParent(parent, false);
        slot.localPosition = new Vector3(x, 0.2f, 0);
        return slot;
    }

    static LAZOR Lazor()
    {
        var lazor = PrefabWith<LAZOR>("LAZOR", null);
        // Tag Laser, a 1 by 0.2 box collider and MaxLength 7.
        lazor.gameObject.tag = "Laser";
        lazor.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 0.2f);
        lazor.gameObject.AddComponent<AudioSource>();
        lazor.MaxLength = 7;
        lazor.BlinkSprite = lazor.gameObject.AddComponent<SpriteRenderer>();
        lazor.BlinkAnimation = new AnimationCurve(new Keyframe(0, 0.2f), new Keyframe(0.5f, 1f));
        return lazor;
    }

    static Obstacle Obstacle(string name, int hp, int damage, int score, bool sway)
    {
        var obstacle = PrefabWith<Obstacle>(name, null);
        // Enemy is the tag the bullet's Spawner lists.
        obstacle.gameObject.tag = "Enemy";
        obstacle.MaxHp = hp;
        obstacle.Damage = damage;
        obstacle.Score = score;
        obstacle.Sprite = obstacle.gameObject.AddComponent<SpriteRenderer>();
        obstacle.Sprite.sprite = new Sprite { name = name };
        obstacle.gameObject.AddComponent<CircleCollider2D>().radius = 0.5f;
        obstacle.gameObject.AddComponent<MoveDown>().FallSpeed = 2f;
        if (sway)
        {
            var swayer = obstacle.gameObject.AddComponent<Sway>();
            swayer.X = global::Sway.SwayType.Sin;
            swayer.SwayLength = 1f;
            swayer.SwaySpeed = 0.5f;
            obstacle.gameObject.AddComponent<Rotator>();
        }
        // Bullets damage and reward; the bottom border retires what falls past the screen.
        obstacle.DmgTags = new[] {
            new Obstacle.DamageTag { Tag = "Bullet", Damage = 1, RewardsScore = true },
            new Obstacle.DamageTag { Tag = "Border", Damage = hp, RewardsScore = false } };
        // Trigger entries pass the collider to GetHit, and OnDie returns the obstacle through
        // PoolElement.Disable. Because the Border tag deals hp damage, a Rock (hp 2) loses 2 at
        // the bottom border, so one contact ends it without giving score.
        var relay = obstacle.gameObject.AddComponent<TriggerEvent>();
        UnityEventTools.AddPersistentListener(relay.Event, obstacle.GetHit);
        UnityEventTools.AddVoidPersistentListener(obstacle.OnDie, obstacle.gameObject.AddComponent<PoolElement>().Disable);
        return obstacle;
    }

    /// <summary>
    /// The input test scene: TestScript steered by player 0, with its particles.
    /// </summary>
    public static TestScript BuildInputTest()
    {
        EngineHost.NewScene();
        SetupInput();
        // Same input setup as the game, then a single TestScript object that stays inactive while
        // its fields are set. It is returned so the host can report it.
        var go = new GameObject("TestScript");
        go.SetActive(false);
        var test = go.AddComponent<TestScript>();
        test.Horizontal = "Horizontal";
        test.Vertical = "Vertical";
        test.Action = "Fire";
        test.Speed = 5;
        test.Particles = Add<ParticleSystem>("Particles", go.transform);
        go.SetActive(true);
        return test;
    }
}
