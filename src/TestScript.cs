/*
 * Drives a test object from Rewired player 0: each frame it reads two axes and a button, moves the
 * transform, and turns particle emission on while the button is held. Controller connect and
 * disconnect events show a status line for five seconds, and OnGUI prints debug lists of
 * controllers, actions, mapped button states and active joystick elements.
 */
using System.Collections;
using System.Linq;
using Rewired;
using UnityEngine;

public class TestScript : MonoBehaviour {
    [RewiredAction(InputActionType.Axis)] public string Horizontal;
    [RewiredAction(InputActionType.Axis)] public string Vertical;

    [RewiredAction(InputActionType.Button)] public string Action;

    [Space] public float Speed;
    public ParticleSystem Particles;

    private Transform _transform;
    private Player _player;
    /// <summary>
    /// The emission module is a struct handle, so setting enabled on this cached copy still changes
    /// the particle system.
    /// </summary>
    private ParticleSystem.EmissionModule _module;

    private string _str = null;

    //input variables
    private Vector2 _movement;
    private bool _action;

    void Awake(){
        _transform = GetComponent<Transform>();
        _module = Particles.emission;
    }

    void Start(){
        _player = ReInput.players.GetPlayer(0);
        // Handlers are removed in OnDestroy so the static ReInput events stop calling into this
        // object once it is destroyed.
        ReInput.ControllerConnectedEvent += OnConnect;
        ReInput.ControllerPreDisconnectEvent += OnDisconnect;
    }

    void OnDestroy(){
        ReInput.ControllerConnectedEvent -= OnConnect;
        ReInput.ControllerPreDisconnectEvent -= OnDisconnect;
    }
	// Update is called once per frame
	void Update () {
        GetInput();
        ExecuteInput();
	}

    void GetInput(){
        _movement.x = _player.GetAxis(Horizontal);
        _movement.y = _player.GetAxis(Vertical);
        _action = _player.GetButton(Action);
    }

    void ExecuteInput(){
        // Example: input (1, 0) with Speed 2 moves 2 units per second along local x, whatever the
        // frame rate.
        _transform.Translate(_movement * Speed * Time.deltaTime);
        _module.enabled = _action;
    }

    void OnConnect(ControllerStatusChangedEventArgs args){
        ReInput.controllers.SetUnityJoystickId(args.controllerId, 0);
        _player.controllers.AddController<Joystick>(args.controllerId, true);
        _str = "Connected: " + args.name;
        // Each event starts its own timer, so a message shown less than five seconds after another
        // is cleared when the earlier timer ends.
        StartCoroutine(HideText());
    }

    void OnDisconnect(ControllerStatusChangedEventArgs args){
        _str = "Disconnected: " + args.name;
        StartCoroutine(HideText());
    }

    //hide text after inputs are done and screen doesnt update visually
    IEnumerator HideText(){
        yield return new WaitForSeconds(5f);
        _str = string.Empty;
    }

    void OnGUI(){
        GUILayout.Label(_str);
        GUILayout.Space(16f);

        GUILayout.Label(string.Join(", ", _player.controllers.Controllers.Select((c) => c.name)));//list of available controller names

        Joystick stick = ReInput.controllers.Joysticks.FirstOrDefault();

        if(stick == null) return;

        GUILayout.Label(ReInput.mapping.Actions.Select((action) => action.name + "(" + action.id + ")").Aggregate((a, b) => a + ", " + b));//list available actions

        // Aggregate without a seed throws on an empty sequence; the catch shows that message in
        // place of the list.
        try{
            string mapped = _player.controllers.maps.GetAllMaps().SelectMany((map) => map.AllMaps).Select((map) => map.actionId + " = " + _player.GetButton(map.actionId)).Aggregate((a,b) => a + ", " + b);
            GUILayout.Label(mapped);
        }catch(System.Exception e){
            GUILayout.Label(e.Message);
        }

        var all = stick.PollForAllElements().ToArray();

        // The Aggregate below needs at least one element.
        if(all.Length < 1) return;

        GUILayout.Label(stick.name + ": " + all.Select((info) => info.elementIdentifierName).Aggregate((a,b) => a + ", " + b));
    }
}
