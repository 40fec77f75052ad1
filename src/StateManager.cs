using UnityEngine;
using System.Collections;
using System;

public class StateManager : Singleton<StateManager> {

    [Serializable]
    public enum State
    {
        None = -1,
        Menu,
        Play,
        GameOver
    }
    /// <summary>
    /// A reference to the current game state regardless of transitions.
    /// </summary>
    public State CurrentState { get; private set; }

    public State StartState;

    [Header("Transition")]
    public Animator Transition;
    public AnimationCurve TransitionCurve;
    public string TransitionParameter = "Amount";
    public float TransitionTime = 2f;
    public float ClosedWaitTime;
    public string PreTransitionSendMessage = "StateDisable";
    public bool UseUnscaledTime = true;

    [Header("Elements")]
    public GameObject[] MenuStateElements;
    public GameObject[] PlayStateElements;
    public GameObject[] GameOverStateElements;

    bool _inTransition;
    public bool InTransition
    {
        get { return _inTransition; }
        private set
        {
            _inTransition = value;
            // UI input is switched off for as long as a transition is running.
            UIManager.S.SetInputEnabled(!value);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        CurrentState = State.None;
        // The screen starts fully covered, so the first state switch can reveal it.
        SetTransition(1f);
    }

    void Start()
    {
        // Every state's elements are hidden first, so only StartState's elements are active after
        // Start.
        foreach (State state in Enum.GetValues(typeof(State)))
        {
            SetStateActive(state, false);
        }
        SetState(StartState, false);
    }

    /// <summary>
    /// Call to go to the main menu.
    /// </summary>
    public void SetMenuState(Action onStateSet = null)
    {
        SetState(State.Menu, true, onStateSet);
    }
    /// <summary>
    /// Call to go to play.
    /// Optional parameter for specifying an event to run after the state has been changed.
    /// </summary>
    public void SetPlayState(GameSettings settings, Action onStateSet = null)
    {
        SetState(State.Play, true, () =>
        {
            GameManager.S.SetupGame(settings);
            if (onStateSet != null)
            {
                onStateSet();
            }
        });
    }
    /// <summary>
    /// Call to change the state to GameOver.
    /// </summary>
    public void SetGameOverState(Action onStateSet = null)
    {
        SetState(State.GameOver, true, onStateSet);
    }

    /// <summary>
    /// Lets you specify the state to change to and optionally if you want a transition.
    /// Also allows for optional parameter which is an event that is ran after the state has been set.
    /// Best used if you are to modify a state programmically instead of using Click.
    /// </summary>
    public void SetState(State state, bool transition = true, Action onStateSet = null)
    {
        // Asking for the state that is already current does nothing, and onStateSet does not run
        // either.
        if (CurrentState == state) { return;}
        if (transition)
        {
            MakeTransition(state, onStateSet);
        }
        else
        {
            SetStateActive(CurrentState, false);
            SetStateActive(state, true);
            CurrentState = state;
            if (onStateSet != null)
            {
                onStateSet();
            }
        }
    }

    void SetStateActive(State state, bool active)
    {
        if (state == State.None) { return; }
        foreach (GameObject element in GetElements(state))
        {
            element.SetActive(active);
        }
    }

    GameObject[] GetElements(State state)
    {
        switch (state)
        {
            case State.Menu: return MenuStateElements;
            case State.Play: return PlayStateElements;
            case State.GameOver: return GameOverStateElements;
            default: return new GameObject[0];
        }
    }

    void MakeTransition(State state, Action OnStateSet = null)
    {
        MessageStateObjects();
        // Any running transition is cancelled, so the newest request wins.
        StopAllCoroutines();
        StartCoroutine(DoTransition(state, OnStateSet));
    }
    void MessageStateObjects()
    {
        if (string.IsNullOrEmpty(PreTransitionSendMessage)) { return; }

        // CurrentState is still the state being left here, so only the objects of that outgoing
        // state receive the message.
        foreach (var element in GetElements(CurrentState))
        {
            element.BroadcastMessage(PreTransitionSendMessage, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void TransitionOpen()
    {
        if (InTransition) { return; }
        StartCoroutine(DoTransitionOpen());
    }
    void TransitionClose()
    {
        if (InTransition) { return; }
        StartCoroutine(DoTransitionClose());
    }

    IEnumerator DoTransition(State state, Action onStateSet = null)
    {
        // The state is switched only while the screen is fully covered; the callback runs in that
        // window, before the screen opens again.
        yield return StartCoroutine(DoTransitionClose());
        InTransition = true;
        SetStateActive(CurrentState, false);
        SetStateActive(state, true);
        CurrentState = state;
        if (onStateSet != null)
        {
            onStateSet();
        }
        if (ClosedWaitTime > 0)
        {
            yield return PoolManager.S.WFUS(ClosedWaitTime);
        }
        yield return StartCoroutine(DoTransitionOpen());
    }

    IEnumerator DoTransitionOpen()
    {
        InTransition = true;
        float time = TransitionTime;
        while (time > 0)
        {
            time -= TimeManager.GetDeltaTime(UseUnscaledTime);
            SetTransition(TransitionCurve.Evaluate(time / TransitionTime));
            yield return null;
        }
        InTransition = false;
    }

    IEnumerator DoTransitionClose()
    {
        InTransition = true;
        // Closing starts from the animator's current value, scaled from 0..1 to TransitionTime, so
        // a close that interrupted an open goes on from where that open stopped.
        float time = Transition.GetFloat(TransitionParameter) * TransitionTime;
        while (time < TransitionTime)
        {
            time += TimeManager.GetDeltaTime(UseUnscaledTime);
            SetTransition(TransitionCurve.Evaluate(time / TransitionTime));
            yield return null;
        }
        InTransition = false;
    }

    void SetTransition(float value)
    {
        Transition.SetFloat(TransitionParameter, value);
    }
}
