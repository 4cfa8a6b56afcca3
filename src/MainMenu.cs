using System.Collections.Generic;
using UnityEngine;
using MenuStateMachine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using Sirenix.OdinInspector;
using DG.Tweening;


// Class for controlling main menu steps.
public class MainMenu : SerializedMonoBehaviour
{
    // Main state machine
    private MenuStateMachine.MenuStateMachine msm;

    // Menu views (Panels/screens etc.)
    public GameObject audioLogoView;
    public GameObject mainView;
    public GameObject chapterSelectView;
    public GameObject creditsView;
    public GameObject googlePlayGamesView;
    public GameObject disclaimerView;
    public GameObject contentWarningView;
    public GameObject contentWarningMoreView;

    // Main menu Buttons
    public GameObject creditsButton;
    public GameObject continueButton;
    public GameObject chapterSelectButton;
    public GameObject googlePlayGamesButton;
    public GameObject gameCenterAchievementsButton;
    public Toggle googlePlayGamesToggle;
    public TMPro.TextMeshProUGUI googlePlayGamesStatus;
    public GameObject quitGameButton;

    public GameObject screenReaderWarningPopup;

    // Chapter select buttons
    public GameObject chapterSelectBackButton;
    private GameObjectPool chapterSelectButtonsPool; 					// Populated with appropriate pool for platform.
    public GameObjectPool chapterSelectButtonsPool_MOBILE;				// For fixed layout devices.
    public GameObjectPool chapterSelectButtonsPool_DESKTOP;				// For dynamic layout devices. (Desktop/Tablet)
    public Dictionary<string, Sprite> chapterSelectSprites = new Dictionary<string, Sprite>();
    public GameObject chapterSelectContainer_MOBILE;
    public GameObject chapterSelectContainer_DESKTOP;

    // Additional non button view controllers
    public ScrollingCredits scrollingCredits;
    public AudioLogo audioLogo;
    public FakeBarVisualizerMaterialModifier visualizer;

    // Path flags
    private bool displayAudioLogo = true;


    void Awake()
    {
        // Setup + Init state machine.
        msm = this.GetComponent<MenuStateMachine.MenuStateMachine>();

        // Audio Logo, then main.
        msm.AddState(new State("audiologo", new string[] { "main" }, audioLogoView, EnterAudioLogo));
        // Main - Chapter Select, Credits, Continue, New Game
        msm.AddState(new State("main", new string[] { "chapterselect", "credits", "googleplaygames", "disclaimer" }, mainView, EnterMain));
        // Disclaimer - content warning
        msm.AddState(new State("disclaimer", new string[] { "contentwarning" }, disclaimerView));
        // Content Warning - content warning more
        msm.AddState(new State("contentwarning", new string[] { "contentwarningmore" }, contentWarningView));
        // Content Warning More - main
        msm.AddState(new State("contentwarningmore", new string[] { "main" }, contentWarningMoreView));
        // Chapter select - Choose chapter - main
        msm.AddState(new State("chapterselect", new string[] { "main" }, chapterSelectView, EnterChapterSelect));
        // Subcredits - credits
        msm.AddState(new State("credits", new string[] { "main" }, creditsView, EnterCredits));
        msm.AddState(new State("googleplaygames", new string[] { "main" }, googlePlayGamesView, EnterGooglePlayGames));


        // Always default to quit game.
        quitGameButton.SetActive(true);

        // Pick correct pool + ensure correct subview is activated
        chapterSelectButtonsPool = chapterSelectButtonsPool_DESKTOP;
        chapterSelectContainer_DESKTOP.SetActive(true);
        chapterSelectContainer_MOBILE.SetActive(false);
    }


    // Start is called before the first frame update
    public void Start()
    {
    }

    // This function is used in the ending to launch straight into the end credits.
    public void LaunchEndingCredits()
    {
        // Init starts the machine directly in credits, instead of moving there from the current
        // state.
        msm.Init("credits");
    }

    // For a different ending - this function is used at the end of the ending to return to the main menu and play the correct track.
    public void LaunchManualCredits()
    {
        // Stay is checked first, so the stay loop plays if both endings have been reached.
        if (SaveManager.Instance.HasReachedEnding("stay"))
        {
            SFXManager.Instance.PlayLooping("endingStayLoop");
        }
        else if (SaveManager.Instance.HasReachedEnding("leave"))
        {
            SFXManager.Instance.PlayLooping("endingLeaveLoop");
        }

        msm.Goto("credits");
    }

    // Functions to respond to menu state changes.
    public void EnterMain()
    {

        // Credits and chapter select are also shown in debug mode.
        creditsButton.SetActive(SaveManager.Instance.HasReachedAnyEnding() || DebugModeManager.Instance.enabled);
        continueButton.SetActive(SaveManager.Instance.HasProgress());
        chapterSelectButton.SetActive(SaveManager.Instance.HasCheckpoint("Chapter1Scene") || DebugModeManager.Instance.enabled);
        googlePlayGamesButton.SetActive(false);
        gameCenterAchievementsButton.SetActive(false);

        visualizer.ResetAnimation();

        screenReaderWarningPopup.SetActive(false);
    }

    public void NewGame()
    {
        // The key is set before the popup shows, so the warning appears once. Pressing New Game
        // again goes straight to the disclaimer.
        if(UAP_AccessibilityManager.IsActive() && !PlayerPrefs.HasKey("ScreenReaderControlsWarning"))
        {
            // Prompt for informing the player that some controls are singular and do not have dual-press distinction.
            PlayerPrefs.SetInt("ScreenReaderControlsWarning", 1);
            screenReaderWarningPopup.SetActive(true);
        } else
        {
            // Proceed as normal.
            msm.Goto("disclaimer");
        }
    }

    // End credits playback
    public void ExitCredits()
    {
        // All four ending tracks are stopped because either ending may have started one.
        SFXManager.Instance.Stop("endingLeaveStart");
        SFXManager.Instance.Stop("endingLeaveLoop");
        SFXManager.Instance.Stop("endingStayStart");
        SFXManager.Instance.Stop("endingStayLoop");
        msm.Goto("main");
        MenuManager.Instance.PlayAmbient(1f);
    }

    public void EnterAudioLogo()
    {
        // Cleared so later enables of the menu start at main without the audio logo.
        displayAudioLogo = false;
        audioLogo.Launch();
    }

    public void EnterChapterSelect()
    {

        // Clear pool
        chapterSelectButtonsPool.UnspawnAll(); 	//we need to do this so the residual buttons from last time we opened chapter select isn't there.

        // Populate select buttons
        bool enableScroll = false;
        // The tutorial button links below the back button and each chapter below the previous one,
        // forming one vertical chain. The tutorial button gets initial focus.
        GameObject selectedButton = AddChapterSelectButton("TutorialScene", "tutorial", chapterSelectBackButton, enableScroll);
        GameObject b = selectedButton;
        b = AddChapterSelectButton("Chapter1Scene", "chapter1", b, enableScroll);
        b = AddChapterSelectButton("Chapter2Scene", "chapter2", b, enableScroll);
        b = AddChapterSelectButton("Chapter3Scene", "chapter3", b, enableScroll);
        b = AddChapterSelectButton("Chapter4Scene", "chapter4", b, enableScroll);
        b = AddChapterSelectButton("Chapter4aScene", "chapter4a", b, enableScroll);
        b = AddChapterSelectButton("Chapter5Scene", "chapter5", b, enableScroll);

        // Update navigation to ensure the up direction points to the chapter select buttons
        chapterSelectView.GetComponent<UIGroupRoot>().initialTarget = selectedButton;
        chapterSelectView.GetComponent<UIGroupRoot>().ForceSelection(selectedButton);

    }

    public void EnterCredits()
    {
        MenuManager.Instance.PauseAmbient(1.5f);
        scrollingCredits.Launch();
    }

    // Helpers
    private GameObject AddChapterSelectButton(string sceneName, string chapterIdentifier, GameObject prevButton, bool enableScroll)
    {
        GameObject buttonObject = chapterSelectButtonsPool.Spawn(true);
        ChapterSelectButton b = buttonObject.GetComponent<ChapterSelectButton>();
        // The dictionary indexer throws if no sprite is assigned for the identifier.
        Sprite sprite = chapterSelectSprites[chapterIdentifier];
        b.Init(chapterIdentifier, sceneName, sprite, enableScroll);

        // Set navigation for top and bottom.
        UnityEngine.UI.Button newButton = buttonObject.GetComponentInChildren<UnityEngine.UI.Button>();
        UnityEngine.UI.Navigation nav = newButton.navigation;
        // Pooled buttons keep navigation from their last use, so it is cleared before relinking.
        nav.selectOnUp = null;
        nav.selectOnDown = null;
        newButton.navigation = nav;

        SetNavigation(prevButton.GetComponent<UnityEngine.UI.Button>(), newButton);

        return buttonObject;

    }

    private void SetNavigation(Button a, Button b)
    {
        UnityEngine.UI.Navigation aNav = a.navigation;
        UnityEngine.UI.Navigation bNav = b.navigation;
        aNav.selectOnDown = b;
        bNav.selectOnUp = a;
        a.navigation = aNav;
        b.navigation = bNav;
    }

    void OnEnable()
    {
        // Every enable restarts the state machine.
        msm.Init(displayAudioLogo ? "audiologo" : "main");
    }

    public void PlatformSpecificAchievementsButton()
    {

    }

    public void ToggleGooglePlayLogin(bool status)
    {

    }

    public void EnterGooglePlayGames()
    {
        if (AchievementManager.Instance.authenticated)
        {
            googlePlayGamesStatus.text = string.Empty;
        }
        else
        {
            googlePlayGamesStatus.text = LocalizationManager.Instance.GetText("play-games-description");
        }

        googlePlayGamesToggle.isOn = AchievementManager.Instance.authenticated;
    }

    public void QuitGame()
    {
        // Kills the process at once, so Unity quit callbacks such as OnApplicationQuit do not run.
        System.Diagnostics.Process.GetCurrentProcess().Kill();
    }

}
