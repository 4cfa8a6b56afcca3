/*
 * Switches the UI between the main menu, game, pause, settings and ending screens, and keeps
 * input, the accessibility plugin and the menu ambience in step with each switch. Entering play
 * enables the control scheme's in-game input, which is the radial gesture mapper or the physical
 * controller map. It also pauses the accessibility plugin and fades the ambient loop out, and
 * pausing the game reverses these steps. The plugin's pause-toggle callback and a long hold of a
 * dedicated button can pause the game or toggle accessibility. gameRunning and gamePaused are the
 * shared state these handlers check.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Rewired;
using DG.Tweening;
using TMPro;

public class MenuManager : MonoBehaviour
{
    private static MenuManager instance;
    public static MenuManager Instance { get { return instance; } }

    public GameObject mainMenuCanvas;
    public GameObject gameCanvas;
    public GameObject pauseMenuCanvas;
    public GameObject settingsMenuCanvas;
    public GameObject endingScreenCanvas;
    public TextMeshProUGUI endingScreenInfo;
    public RadialMenuMapper radialMenuMapper;
    /// <summary>
    /// Rewired player 0, whose controller maps are switched between the in-game and menu rule sets.
    /// </summary>
    private Player player;
    private Timeout accessibilityModeChangeButtonTimeout;
    public AudioSource ambientSource;
    private Tween ambientPauseSequence;
    /// <summary>
    /// Set when the plugin was active on entering or resuming play, so the pause menu can turn it
    /// back on.
    /// </summary>
    private bool resumeAccessibilityPlugin;
    private bool gameRunning = false;
    private bool gamePaused = false;

    void Awake()
    {
        instance = this;
        player = ReInput.players.GetPlayer(0);
    }

    private bool ShouldEnableRadialMenuMapper
    {
        get
        {
            return ActionManager.Instance.currentControlScheme == ActionManager.ControlScheme.Gestures;
        }
    }

    private bool ShoudHandlePhysicalButtonMapper
    {
        get
        {
            return ActionManager.Instance.currentControlScheme == ActionManager.ControlScheme.Physical;
        }
    }


    /// <summary>
    /// The screen never sleeps and the frame rate is pinned to 60. Every canvas but the main menu
    /// starts hidden, and the menu input rules are applied before any game starts.
    /// </summary>
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Application.targetFrameRate = 60;
        UAP_AccessibilityManager.RegisterOnPauseToggledCallback(MagicGestureHandler);
        UAP_AccessibilityManager.RegisterAccessibilityModeChangeCallback(AccessibilityModeChangedHandler);
        mainMenuCanvas.SetActive(true);
        gameCanvas.SetActive(false);
        pauseMenuCanvas.SetActive(false);
        endingScreenCanvas.SetActive(false);
        endingScreenInfo.gameObject.SetActive(false);
        radialMenuMapper.gameObject.SetActive(false);
        DisableInGameMapper();

        accessibilityModeChangeButtonTimeout = new Timeout(AccessibilityModeChangedButtonHandler, 5.0f);

    }

    /// <summary>
    /// Removes the plugin callbacks added in Start so they no longer point at this object.
    /// </summary>
    void OnDestroy()
    {
        UAP_AccessibilityManager.UnregisterOnPauseToggledCallback(MagicGestureHandler);
        UAP_AccessibilityManager.UnregisterAccessibilityModeChangeCallback(AccessibilityModeChangedHandler);
    }

    /// <summary>
    /// Clearing first leaves only one rule set applied at a time; the named set decides which
    /// controller maps are on.
    /// </summary>
    void EnableInGameMapper()
    {
        player.controllers.maps.mapEnabler.ruleSets.Clear();
        var rs = ReInput.mapping.GetControllerMapEnablerRuleSetInstance("EnableInGame");
        player.controllers.maps.mapEnabler.ruleSets.Add(rs);
        player.controllers.maps.mapEnabler.Apply();

    }
    void DisableInGameMapper()
    {
        player.controllers.maps.mapEnabler.ruleSets.Clear();
        var rs = ReInput.mapping.GetControllerMapEnablerRuleSetInstance("DisableInGame");
        player.controllers.maps.mapEnabler.ruleSets.Add(rs);
        player.controllers.maps.mapEnabler.Apply();
    }
    /// <summary>
    /// The timeout is stepped only while the button is held and is reset on release, so the hold
    /// must be continuous.
    /// </summary>
    void Update()
    {
        if (accessibilityModeChangeButtonTimeout != null)
        {
            if (player.GetButton("AccessibilityModeChange"))
            {
                accessibilityModeChangeButtonTimeout.Step(Time.deltaTime);
            }
            else
            {
                accessibilityModeChangeButtonTimeout.Reset();
            }
        }
    }

    /// <summary>
    /// Flips the plugin state and runs the same handler the plugin calls, so turning accessibility
    /// on mid-game also pauses.
    /// </summary>
    void AccessibilityModeChangedButtonHandler()
    {
        bool newValue = !UAP_AccessibilityManager.IsEnabled();
        UAP_AccessibilityManager.EnableAccessibility(newValue, false);
        AccessibilityModeChangedHandler(newValue);
    }

    /// <summary>
    /// The plugin is paused for play whatever its state, and resumeAccessibilityPlugin records
    /// whether it should return in the pause menu. The ambience fades out over 1.5 seconds.
    /// </summary>
    public void StartGame()
    {
        mainMenuCanvas.SetActive(false);
        gameCanvas.SetActive(true);
        radialMenuMapper.gameObject.SetActive(ShouldEnableRadialMenuMapper);
        if (ShoudHandlePhysicalButtonMapper)
        {
            EnableInGameMapper();
        }
        if (UAP_AccessibilityManager.IsActive())
        {
            resumeAccessibilityPlugin = true;
        }

        UAP_AccessibilityManager.PauseAccessibility(true);
        gameRunning = true;
        gamePaused = false;
        PauseAmbient(1.5f);

    }

    public void ShowPause()
    {
        pauseMenuCanvas.SetActive(true);
        radialMenuMapper.CancelTimeout();
        radialMenuMapper.gameObject.SetActive(false);
        if (ShoudHandlePhysicalButtonMapper)
        {
            DisableInGameMapper();
        }

        // The plugin resumes only if it was active when play began or resumed.
        UAP_AccessibilityManager.PauseAccessibility(!resumeAccessibilityPlugin);
        gamePaused = true;
        PlayAmbient();
    }


    public void ShowSettings()
    {
        settingsMenuCanvas.SetActive(true);
        mainMenuCanvas.SetActive(false);
    }

    public void ExitSettings()
    {
        settingsMenuCanvas.SetActive(false);
        mainMenuCanvas.SetActive(true);
    }

    public void QuitToMenu()
    {
        pauseMenuCanvas.SetActive(false);
        gameCanvas.SetActive(false);
        endingScreenCanvas.SetActive(false);
        ChapterManager.Instance.ExitChapter();
        mainMenuCanvas.SetActive(true);
        gameRunning = false;
        gamePaused = false;
    }

    public void HidePause()
    {
        pauseMenuCanvas.SetActive(false);
        radialMenuMapper.gameObject.SetActive(ShouldEnableRadialMenuMapper);
        if (ShoudHandlePhysicalButtonMapper)
        {
            EnableInGameMapper();
        }
        if (UAP_AccessibilityManager.IsActive())
        {
            resumeAccessibilityPlugin = true;
        }

        UAP_AccessibilityManager.PauseAccessibility(true);
        gamePaused = false;
        PauseAmbient(1.5f);
    }

    /// <summary>
    /// Progress is cleared before the chapter is exited, so this run cannot be resumed. The menu
    /// input rule set is applied whatever the control scheme.
    /// </summary>
    public void LaunchEndingCredits()
    {
        SaveManager.Instance.ClearProgress();
        ChapterManager.Instance.ExitChapter();
        pauseMenuCanvas.SetActive(false);
        gameCanvas.SetActive(false);
        mainMenuCanvas.SetActive(true);
        mainMenuCanvas.GetComponent<MainMenu>().LaunchEndingCredits();
        DisableInGameMapper();
        UAP_AccessibilityManager.PauseAccessibility(!resumeAccessibilityPlugin);
        gameRunning = false;
        gamePaused = false;
    }

    /// <summary>
    /// Toggles pause only while a game is running and does nothing on the menus: a paused game
    /// resumes, and a running one pauses.
    /// </summary>
    public void MagicGestureHandler()
    {
        if (gameRunning && gamePaused)
        {
            ActionManager.Instance.ResumeAction();
        }
        else if (gameRunning && !gamePaused)
        {
            ActionManager.Instance.PauseAction();
        }

    }

    /// <summary>
    /// Turning accessibility on during unpaused play marks the plugin for resuming and pauses the
    /// game through MagicGestureHandler. Turning it off, or any change while paused or on the
    /// menus, is ignored.
    /// </summary>
    public void AccessibilityModeChangedHandler(bool enabled)
    {
        if (gameRunning && !gamePaused && enabled)
        {
            resumeAccessibilityPlugin = true;
            MagicGestureHandler();
        }
    }

    /// <summary>
    /// Reloads scene 0 after exiting the chapter and leaves save data untouched.
    /// </summary>
    public void RestartGame()
    {
        ChapterManager.Instance.ExitChapter();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    /// <summary>
    /// The first call starts the loop and caches its source; later calls unpause it. Killing the
    /// pending pause sequence stops its callback from pausing the loop after this fade-in.
    /// </summary>
    public void PlayAmbient(float fadeDuration = 1.0f)
    {
        if( ambientSource == null){
            SFXManager.Instance.PlayLooping("menuAmbientLoop");
            ambientSource = SFXManager.Instance.GetCurrentSource("menuAmbientLoop");
        }else{
            SFXManager.Instance.UnPause("menuAmbientLoop");
        }
        if (ambientPauseSequence != null) ambientPauseSequence.Kill();
        ambientSource.DOFade(1.0f,fadeDuration);
    }

    public void PauseAmbient(float fadeDuration = 1.5f)
    {
        // Looks the source up if PlayAmbient has not cached it yet.
        if( ambientSource == null){
            ambientSource = SFXManager.Instance.GetCurrentSource("menuAmbientLoop");
        }
        // The source is paused only when the fade ends; a resume during the fade kills it first.
        var sequence = DOTween.Sequence();
        ambientPauseSequence = sequence;
        sequence.Append(ambientSource.DOFade(0f,fadeDuration));
        sequence.AppendCallback(()=>{SFXManager.Instance.Pause("menuAmbientLoop");});
    }
}
