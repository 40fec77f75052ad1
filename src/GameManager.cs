/*
 * Runs a match and routes input for it. SetupGame clears spawned obstacles and floating text, then
 * stores the settings in the static Settings. It then recomputes the move area, clones one ship
 * per settings entry, shares LAZOR objects between pairs of ships and starts the start sequence.
 * Each frame, Rewired is polled for the pause button and for the configured input events, and
 * actions on the prevent list are skipped. Lose and Win set GameOver, fire their UnityEvents and
 * show the result label. Screen and move rectangles are cached, and the static OnResize event
 * fires whenever a recomputed rectangle differs from the previous one.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Rewired;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GameManager : Singleton<GameManager> {
	public static bool EnableVibration = false;

	public bool EnableScreenShake = true;

	public Camera MainCam;
	[Space]
	public ObstacleSpawner Spawner;

	[Header("Playfield")]
	public bool UsePadding;
	[ContextMenuItem("Copy from border", "CopyFromBorder")]
	public Rect MoveRect;

	/// <summary>
	/// GetMoveRect applies this padding: x and y move the left and bottom edges inward, and z and w
	/// trim the right and top edges.
	/// </summary>
	public Vector4 BorderPadding = Vector4.one;

	[Header("Ship settings")]
	public Transform ShipContainer;
	public bool UseAltColors;
	public bool CanMoveVertical = true;

	[RewiredAction(InputActionType.Axis)]
	public string HorizontalAction;
	[RewiredAction(InputActionType.Axis)]
	public string VerticalAction;

	[RewiredAction(InputActionType.Button)]
	public string FireAction;

	[RewiredAction(InputActionType.Button)]
	public string PauseAction;

	[Header("Controls")]
	public float WallSmoothTime = 0.1f;
	public float VibrateDistanceMultiplier = 5f;

	[Header("RubberBand (RB) Movement")]
	public bool UseRubberBandMovement;
	public float RBMoveMultiplier = 2f;
	public float RBSmoothTime = 0.25f;
	public Transform[] RBPositions;
	/// <summary>
	/// Filled by SetupShips, so Score and GetShip need SetupGame to have run first.
	/// </summary>
	private ShipController[] _ships;

	[Header("UI")]
	public int HpCritical = 3;
	public UIShipDisplay[] ShipUIDisplays;

	[Header("Gamestates")]
	public GameObject Overlay;
	public Text GamestateLabel;

	[Space]
	public UnityEvent OnWin;
	public UnityEvent OnLose;

	[Header("Input Events")]
	public InputEvent[] Events;

	#region Public properties
	public static GameSettings Settings;
	public static UnityEvent OnResize = new UnityEvent();

	public int Score {
		get {
			return _ships.Sum(s => s.Score);
		}
	}

	public int ShipCount { get; private set; }

	public bool GameplayEnabled { get; set; }
	#endregion

	/// <summary>
	/// Actions listed here are skipped by CheckInputAction. Because this is a set, adding an action
	/// twice is harmless and a single Remove clears it.
	/// </summary>
	private HashSet<string> _preventList = new HashSet<string>();

	[Serializable]
	public struct InputEvent {
		[RewiredAction(InputActionType.Button)]
		public string ActionName;

		public StringEvent Event;
	}

	public ShipController GetShip(int shipId) {
		return _ships[shipId];
	}

	private Shaker _cameraShaker;
	public Transform CamTransform { get; private set; }
	public bool GameOver { get; private set; }
	private Rect _screenRect;
	private Rect _moveRect;

	protected override void Awake() {
		base.Awake();

		_cameraShaker = MainCam.GetComponent<Shaker>();
		CamTransform = MainCam.GetComponent<Transform>();
	}

	/// <summary>
	/// The settings are stored before GetMoveRect and SetupShips read them. CreateLAZORS runs after
	/// SetupShips because it looks ships up by index.
	/// </summary>
	public void SetupGame(GameSettings settings) {
		Spawner.ReclaimSpawned();
		FloatingTextManager.S.ReclaimAll();

		Settings = settings;

		Utils.ClearChildren(ShipContainer);
		ShowGameState(string.Empty, false);
		GetMoveRect(true);
		SetupShips();
		CreateLAZORS();

		StartSequence.S.Initiate();
	}

	private void SetupShips() {
		ShipCount = Settings.Ships.Length;
		_ships = new ShipController[ShipCount];

		for(var i = 0; i < ShipCount; ++i) {
			var ship = Utils.Clone(Settings.Ships[i]);
			_ships[i] = ship;

			ship.ShipId = i;
			ship.DisplayName = Settings.Names[i];

			ship.CreateTurrets(Settings.Turrets[i]);

			// The alt colour goes only to odd-indexed ships whose display name matches the name of a
			// ship built before it.
			var setAlt = UseAltColors && i % 2 == 1 && _ships.Count(s => s != null && s.DisplayName == ship.DisplayName) > 1;
			ship.SetColor(setAlt);

			ship.transform.SetParent(ShipContainer);

			// ShipUIDisplays needs at least as many entries as there are ships in the settings.
			ShipUIDisplays[i].Init(ship);
		}

		if(UseRubberBandMovement) {
		}
	}

	void Start() {
		Resize();
	}

	private void Update() {
		CheckInputAction();
	}

	/// <summary>
	/// Unity passes false here when the application loses focus, so the game pauses when the
	/// player leaves.
	/// </summary>
	void OnApplicationFocus(bool hasFocus) {
		if(!hasFocus) UIPauseMenuController.S.Pause();
	}

	public void PreventInputAction(string action, bool prevent) {
		if(prevent) _preventList.Add(action);
		else _preventList.Remove(action);
	}

	void CheckInputAction() {
		// Pause is checked before the early return and ignores the prevent list, so it works even
		// when no events are configured.
		if(ReInput.players.AllPlayers.Any(p => p.GetButtonDown(PauseAction))) UIPauseMenuController.S.Pause();
		if(Events == null || Events.Length == 0) return;

		foreach(var e in Events) {
			if(_preventList.Contains(e.ActionName)) continue;
			if(e.Event == null) continue;

			// A press by any player fires the event, and the action name is passed as its
			// argument.
			if(ReInput.players.AllPlayers.Any(p => p.GetButtonDown(e.ActionName))) {
				e.Event.Invoke(e.ActionName);
			}
		}
	}

	private void CreateLAZORS() {
		LAZOR current = null;

		// Pairs neighbouring ships. With 4 ships, ships 0 and 1 share a clone whose ShipStartIndex
		// is 0, and ships 2 and 3 share one whose ShipStartIndex is 2.
		for(var i = 0; i < ShipCount - 1; i += 2) {
			current = Utils.Clone(Settings.LAZOR);
			current.ShipStartIndex = i;

			GetShip(i).LAZOR = current;
			GetShip(i + 1).LAZOR = current;
		}

		if(ShipCount > 0 && ShipCount % 2 == 0) {
			GetShip(ShipCount - 1).LAZOR = current;
		}
	}

	public void Lose(int shipId, string reason) {
		GameOver = true;

		if(OnLose != null) OnLose.Invoke();

		// shipId must be a valid ship index; the label reads, for example, "YOU LOSE!" followed by
		// a new line and then the ship's name and the reason.
		ShowGameState(string.Format("YOU LOSE!\n{0} {1}", GetShip(shipId).DisplayName, reason));
	}

	public void Win() {
		GameOver = true;
		if(OnWin != null) OnWin.Invoke();

		ShowGameState("WINNER!");
	}

	/// <summary>
	/// The label is always activated, and SetupGame passes empty text with no overlay to clear the
	/// previous result.
	/// </summary>
	private void ShowGameState(string state, bool overlay = true) {
		GamestateLabel.text = state;
		GamestateLabel.gameObject.SetActive(true);

		Overlay.SetActive(overlay);
	}

	public void ShakeCamera(float duration, Vector2? intensity = null) {
		if(!EnableScreenShake) return;
		if(_cameraShaker == null) return;

		_cameraShaker.Shake(duration, intensity);
	}

	#region Setup
	public Rect GetScreenRect(bool update = false) {
		// A default Rect marks the value as not yet computed, so a rectangle equal to the default
		// is recomputed on every call.
		if(_screenRect != default(Rect) && !update) return _screenRect;

		// Orthographic size is half the visible height, so a size of 5 with a 16:9 aspect gives a
		// rectangle 10 tall and about 17.78 wide, centred on the camera.
		float height = 2f * MainCam.orthographicSize;
		float width = height * MainCam.aspect;

		var oldRect = _screenRect;

		_screenRect = new Rect(MainCam.transform.position.x - width * 0.5f,
			MainCam.transform.position.y - height * 0.5f,
			width,
			height);

		// OnResize fires only when the rectangle actually changes, so repeated calls stay quiet.
		if(oldRect != _screenRect) Resize();

		return _screenRect;
	}

	public Rect GetMoveRect(bool update = false) {
		if(_moveRect != default(Rect) && !update) return _moveRect;

		var oldRect = _moveRect;

		if(UsePadding) {
			// This forced screen update can raise OnResize itself, so one GetMoveRect call can
			// fire the event twice.
			_moveRect = GetScreenRect(true);

			_moveRect.x += BorderPadding.x;
			_moveRect.y += BorderPadding.y;
			_moveRect.width -= BorderPadding.z + BorderPadding.x;
			_moveRect.height -= BorderPadding.y + BorderPadding.w;
		} else {
			_moveRect = MoveRect;
			// MoveRect is taken relative to this object's world position.
			_moveRect.position += (Vector2)transform.position;
		}

		if(oldRect != _moveRect) Resize();

		return _moveRect;
	}

	/// <summary>
	/// OnResize is static, so its listeners are shared across all GameManager instances; Start
	/// calls this once to give them an initial layout.
	/// </summary>
	public void Resize() {
		if(OnResize != null) OnResize.Invoke();
	}
	#endregion
}
