using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;
using DG.Tweening;

/// <summary>
/// ActionManager handles the control schemes (Buttons/Gestures) keeps track of action flags and invokes action events from the right listeners.
/// </summary>
public class ActionManager : MonoBehaviour
{
    /// <summary>
    /// Last Awake wins, and Instance is null until some ActionManager has woken.
    /// </summary>
    private static ActionManager instance;

    /// <summary>
    /// Accessor to the Active Action Mananger
    /// </summary>
    public static ActionManager Instance => instance;

    /// <summary>
    /// Subscribe an action to this event for the 'forward' action.
    /// </summary>
    [HideInInspector]
    public UnityEvent ForwardHandler;

    /// <summary>
    /// Subscribe scripts to listen to the Rewind action here.
    /// </summary>
    [HideInInspector]
    public UnityEvent RewindHandler;
    /// <summary>
    /// Subscribe scripts here to listen to the Record action.
    /// </summary>
    [HideInInspector]
    public UnityEvent RecordHandler;

    /// <summary>
    /// Subscribe scripts here to listen to the Upload action.
    /// </summary>
    [HideInInspector]
    public UnityEvent UploadHandler;

    /// <summary>
    /// Subscribe scripts here to listen to the Listen action.
    /// </summary>
    [HideInInspector]
    public UnityEvent ListenHandler;

    /// <summary>
    /// Subscribe scripts for the TuneLeft action here.
    /// </summary>
    [HideInInspector]
    public UnityEvent TuneLeftHandler;

    /// <summary>
    /// Subscribe scripts for the TuneRight action here.
    /// </summary>
    [HideInInspector]
    public UnityEvent TuneRightHandler;

    /// <summary>
    /// Subscribe scripts for the pause action here
    /// </summary>
    [HideInInspector]
    public UnityEvent PauseHandler;



    /// <summary>
    /// Subscribe scripts for the resume action here
    /// </summary>
    [HideInInspector]
    public UnityEvent ResumeHandler;

    /// <summary>
    /// Actions can be activated with either gestures (on the screen or physically), or with buttons.
    /// </summary>
    public enum ControlScheme { Gestures, Buttons, Physical }

    /// <summary>
    /// The current scheme for the game
    /// </summary>
    [HideInInspector]
    public ControlScheme currentControlScheme;
    /// <summary>
    /// Actions that can be used.
    /// </summary>
    [System.Flags, System.Serializable]
    public enum ActionType { None = 0, Forward = 1 << 0, Rewind = 1 << 1, Record = 1 << 2, Upload = 1 << 3, Listen = 1 << 4, Tuner = 1 << 5, All = ~(-1 << 8) }

    /// <summary>
    /// Only player 0 is polled; physical input comes through Rewired actions looked up by name.
    /// </summary>
    private Rewired.Player player;

    /// <summary>
    /// An action fires only when its bit is set in both the permanent and the temporary mask.
    /// </summary>
    [InfoBox("Edit the permanent flags to unlock actions that were locked by the game (by the tutorial, or an audiomatic for example)")]
    [Title("Action flags")]
    [LabelText("Permanent flags")]
    public ActionType actionFlags;
    [LabelText("Temporary flags")]
    public ActionType actionTemporaryFlags = ActionType.All;


    public bool preventPause;
    private void Awake()
    {
        // A stored scheme is cast back from its int, so reordering the ControlScheme members would
        // remap saved preferences. With no saved key, the scheme defaults to Physical.
        instance = this;
        // Initialize the control scheme from PlayerPrefs
        if (PlayerPrefs.HasKey("ControlScheme"))
        {
            this.currentControlScheme = (ControlScheme)PlayerPrefs.GetInt("ControlScheme");
        }
        else
        {
            this.currentControlScheme = ControlScheme.Physical;
        }

        player = Rewired.ReInput.players.GetPlayer(0);
    }    
    /// <summary>
    /// Turns on every permanent flag and clears every temporary flag. Nothing can fire until
    /// temporary flags are enabled again.
    /// </summary>
    public void Init()
    {
        EnableAction(ActionType.All, true);
        DisableAction(ActionType.All, false);
    }
    public void Update()
    {
        if (this.currentControlScheme == ControlScheme.Physical)
        {

            // Physical polling checks each button against its flag. TuneLeft and TuneRight share
            // the single Tuner bit.
            if (player.GetButtonDown("Forward") && ActionEnabled(ActionType.Forward))
            {
                ForwardAction();
            }
            if (player.GetButtonDown("Rewind") && ActionEnabled(ActionType.Rewind))
            {
                RewindAction();
            }
            if (player.GetButtonDown("Record") && ActionEnabled(ActionType.Record))
            {
                RecordAction();
            }
            if (player.GetButtonDown("Upload") && ActionEnabled(ActionType.Upload))
            {
                UploadAction();
            }
            if (player.GetButtonDown("Listen") && ActionEnabled(ActionType.Listen))
            {
                ListenAction();
            }
            if (player.GetButtonDown("TuneLeft") && ActionEnabled(ActionType.Tuner))
            {
                TuneLeftAction();
            }
            if (player.GetButtonDown("TuneRight") && ActionEnabled(ActionType.Tuner))
            {
                TuneRightAction();
            }
            // Pause bypasses the flag masks; only preventPause, checked in PauseAction, can block
            // it.
            if (player.GetButtonDown("Pause"))
            {
                PauseAction();
            }
        }
        else
        {
            // In the other schemes only Escape is read here, and it is ignored while the time loop
            // is paused.
            if (Input.GetKeyDown(KeyCode.Escape) && !TimeLoopManager.Instance.paused)
            {
                PauseAction();
            }
        }
    }
    /// <summary>
    /// Returns true if permanent AND temporary flag match with the queried action.
    /// </summary>
    public bool ActionEnabled(ActionType action)
    {
        // For example, permanent Forward|Record with temporary Record|Upload enables only Record.
        // All is ~(-1 << 8), which is 0xFF, so it also sets bits no named action uses.
        return (actionFlags & actionTemporaryFlags & action) != ActionType.None;
    }

    /// <summary>
    /// Enables an action by setting its flag.
    /// </summary>
    /// <param name="action">The action to enable.</param>
    public void EnableAction(ActionType action, bool permanent = false)
    {
        if (permanent)
        {
            // OR-ing sets the bits in action and leaves every other bit unchanged, so combined
            // flags can be passed in one call.
            actionFlags = actionFlags | action;
        }
        else
        {
            actionTemporaryFlags = actionTemporaryFlags | action;
        }
    }

    /// <summary>
    /// Disables an action by clearing its flag.
    /// </summary>
    /// <param name="action">The action to disable.</param>
    public void DisableAction(ActionType action, bool permanent = false)
    {
        if (permanent)
        {
            // AND with the complement clears only the bits in action.
            actionFlags = actionFlags & ~action;

        }else{
            actionTemporaryFlags = actionTemporaryFlags & ~action;
        }
    }

    public void ForwardAction()
    {
        ForwardHandler.Invoke();
    }
    public void RewindAction()
    {
        RewindHandler.Invoke();
    }
    public void RecordAction()
    {
        RecordHandler.Invoke();
    }
    public void UploadAction()
    {
        UploadHandler.Invoke();
    }
    public void ListenAction()
    {
        ListenHandler.Invoke();
    }

    public void TuneLeftAction()
    {
        TuneLeftHandler.Invoke();
    }
    public void TuneRightAction()
    {
        TuneRightHandler.Invoke();
    }
    public void PauseAction()
    {
        // When preventPause is set, the pause request is dropped without invoking any listener.
        if (preventPause) return;
        PauseHandler.Invoke();
    }
    public void ResumeAction()
    {
        ResumeHandler.Invoke();
    }

    /// <summary>
    /// Sets the control scheme and stores the result so the app will start with the same control scheme next time it is launched.
    /// </summary>
    /// <param name="scheme"></param>
    public void SetControlScheme(ControlScheme scheme)
    {
        currentControlScheme = scheme;
        // Stored as the enum's int value, which Awake reads back on the next launch.
        PlayerPrefs.SetInt("ControlScheme", (int)currentControlScheme);
        PlayerPrefs.Save();
    }

}
