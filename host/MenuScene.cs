/*
 * Builds the whole menu scene in code: two audio mixers, every manager with its tuning values, the
 * in-game canvas with its layouts and gesture mapper, then the main or demo menu plus the pause
 * and settings menus, which are finally handed to a MenuManager. Views made through View register
 * in the static Screens list. Build clears that list first and walks it with LayOutScreens only
 * once every menu exists. Static data and interface texts are loaded before the menus that use
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds the menu scene (scene 0) in code: every manager and menu the game reaches through an
/// Instance or a field, with the fields a scene would fill. The demo start builds the demo menu
/// (PAX_DemoMenu with RestartManager) in place of the main menu.
/// </summary>
public static class MenuScene
{
    /// <summary>Screens by the name the start prints when one opens.</summary>
    public static readonly List<(string name, GameObject view)> Screens = new List<(string, GameObject)>();

    /// <summary>
    /// Each name becomes an SFXManager sound effect in Build. The radial mapper's pre-trigger names
    /// must be among them, and a name ending in Loop gets the longer length.
    /// </summary>
    public static readonly string[] SoundEffectNames =
    {
        "forward", "timeLoop", "recordStart", "recordLoop", "recordComplete", "listenStart", "listenEnd",
        "uploadStart", "uploadLoop", "uploadComplete", "cancel", "menuAmbientLoop", "endingStayStart",
        "endingStayLoop", "endingLeaveStart", "endingLeaveLoop", "gestureUpload", "gestureTune", "gestureRecord"
    };

    static void Screen(string name, GameObject view) { Screens.Add((name, view)); }

    /// <summary>
    /// Every screen here goes through this helper. It gives the view a UIGroupRoot and its
    /// accessible counterpart, marks popups, hooks the optional cancel action to the root's
    /// CancelEvent, and registers the view in Screens under its name. Without a cancel action,
    /// nothing is hooked.
    /// </summary>
    static GameObject View(string name, Transform parent, System.Action cancel = null, bool popup = false)
    {
        GameObject view = Object(name, parent, false);
        UIGroupRoot root = view.AddComponent<UIGroupRoot>();
        view.AddComponent<AccessibleUIGroupRoot>();
        root.isPopup = popup;
        if (cancel != null) root.CancelEvent.AddListener(() => cancel());
        Screen(name, view);
        return view;
    }

    /// <summary>
    /// This works only on views made by View, because other objects have no UIGroupRoot and
    /// GetComponent returns null. The target's GameObject, not the component, becomes the initial
    /// selection.
    /// </summary>
    static void Initial(GameObject view, Component target) { view.GetComponent<UIGroupRoot>().initialTarget = target.gameObject; }

    /// <summary>
    /// Lays each screen's controls out top to bottom with automatic navigation, as a layout group
    /// would; the pause menu links its buttons itself.
    /// </summary>
    static void LayOutScreens()
    {
        // The pause view keeps its buttons one level down in a Buttons container, which the filter
        // below would otherwise pick up.
        foreach (var (name, view) in Screens.Where(s => s.name != "pause"))
        {
            int row = 0;
            // A control counts if it sits directly under the view or under a child that is not
            // itself a UIGroupRoot, so a nested popup view is laid out in its own pass. In the
            // language view the two language buttons get rows 0 and 1, while the audiolanguage
            // popup's radios, one level down in its Selector, are placed by that popup's pass.
            // Inactive controls are included.
            foreach (Selectable c in view.GetComponentsInChildren<Selectable>(true).Where(c => c.transform.parent == view.transform
                || (c.transform.parent.parent == view.transform && c.transform.parent.GetComponent<UIGroupRoot>() == null)))
            {
                // Rows go down by 100 in hierarchy order (0, -100, -200 and so on), and the row
                // counter starts again for each screen.
                c.transform.localPosition = new Vector3(0, -100 * row++);
                // Navigation is a struct, so it is copied, changed and written back; assigning
                // c.navigation.mode directly would not compile.
                Navigation navigation = c.navigation;
                navigation.mode = Navigation.Mode.Automatic;
                c.navigation = navigation;
            }
        }
    }

    public static void Build(GameData data, bool demo)
    {
        // Screens is static, so without this a second Build would keep the first build's views.
        Screens.Clear();
        // The station mixer is the default for stations and the one the time loop distorts. The
        // main mixer goes to the settings manager and supplies the SFX group.
        var stationMixer = new AudioMixer("StationsMixer", "Master", "Voice", "Bed");
        var mainMixer = new AudioMixer("MainMixer", "Master", "Stations", "SFX");

        Add<EventSystem>("EventSystem");

        // ---- managers ----
        var chapterManager = Add<ChapterManager>("ChapterManager");
        chapterManager.customChapter = demo ? string.Empty : "SampleScene";
        Add<SaveManager>("SaveManager");
        var localization = Add<LocalizationManager>("LocalizationManager");
        localization.interfaceTexts = data.InterfaceTexts();
        Add<SequenceManager>("SequenceManager");
        Add<VariableManager>("VariableManager");
        var staticData = Add<StaticDataManager>("StaticDataManager");
        // Filling static data here provides the stations that chapter builds later look up through
        // StaticDataManager.Instance for their station-typed fields.
        data.FillStaticData(staticData);
        Add<AchievementManager>("AchievementManager");
        var debugMode = Add<DebugModeManager>("DebugModeManager");
        Add<AudioMixerSettingsManager>("AudioMixerSettingsManager").mainMixer = mainMixer;
        var actions = Add<ActionManager>("ActionManager");
        Add<UploadManager>("UploadManager");
        var hints = Add<HintSystemManager>("HintSystemManager");
        hints.voiceSource = Add<AudioSource>("hint", hints.transform);
        var record = Add<RecordManager>("RecordManager");
        record.recordAudioSource = Add<AudioSource>("record", record.transform);
        var timeLoop = Add<TimeLoopManager>("TimeLoopManager");
        timeLoop.loopDuration = 180;
        timeLoop.loopDistorsionTargetMixer = stationMixer;
        timeLoop.loopDistorsionDuration = 10;
        timeLoop.loopLockDuration = 4;
        timeLoop.loopResumeDuration = 2;
        var tuner = Add<TunerManager>("TunerManager");
        tuner.tunerMin = 850;
        tuner.tunerMax = 1110;
        // The tuner's white noise is the AudioSource on the ProceduralWhiteNoise object, read back
        // with GetComponent rather than added here.
        tuner.whiteNoiseSource = Add<ProceduralWhiteNoise>("whitenoise", tuner.transform).GetComponent<AudioSource>();

        var stationManager = Add<StationManager>("StationManager");
        stationManager.defaultMixer = stationMixer;
        // The station prefab is built once and handed to the pool. Each pooled station gets a
        // voice source and a looping bed source under an AudioGroup.
        GameObject stationPrefab = Object("station", null, false);
        var audioGroup = stationPrefab.AddComponent<AudioGroup>();
        audioGroup.voiceSource = Add<AudioSource>("voice", stationPrefab.transform);
        audioGroup.bedSource = Add<AudioSource>("bed", stationPrefab.transform);
        audioGroup.bedSource.loop = true;
        stationPrefab.AddComponent<Station>();
        // The pool is read from the StationManager's object, not added, so that object must
        // already carry a GameObjectPool.
        stationManager.GetComponent<GameObjectPool>().prefab = stationPrefab;

        var sfx = Object("SFXManager");
        // Sound effects play from pooled objects whose prefab is a bare AudioSource object.
        sfx.AddComponent<GameObjectPool>().prefab = Add<AudioSource>("sfx", null, false).gameObject;
        var sfxManager = sfx.AddComponent<SFXManager>();
        sfxManager.sfxMixerGroup = mainMixer.FindMatchingGroups("SFX")[0];
        // For example, recordLoop ends with Loop and is given length 4, while forward is given
        // 0.5; every effect plays at volume 1.
        sfxManager.soundEffects = SoundEffectNames.Select(n => new SFXManager.SoundEffect { name = n, clip = Clip(n, n.EndsWith("Loop") ? 4f : 0.5f), volume = 1f }).ToArray();

        // ---- in-game screen ----
        GameObject gameCanvas = Object("GameCanvas", null, false);
        // The game canvas is registered as a screen without going through View, so it has no
        // UIGroupRoot and cannot be passed to Initial.
        Screen("game", gameCanvas);
        var display = Add<DisplayManager>("DisplayManager");
        // One tip instance is shared: the default style lists it three times, the tuning style
        // once.
        var tip = new BubbleStyleScriptableObject.BubbleTip { Tip_Texture = new Texture2D { name = "tip" }, Tip_Position = 0.5f };
        display.defaultBubbleStyle = ScriptableObject.CreateInstance<BubbleStyleScriptableObject>();
        display.defaultBubbleStyle.bubbleTips = new[] { tip, tip, tip };
        display.whileTuningBubbleStyle = ScriptableObject.CreateInstance<BubbleStyleScriptableObject>();
        display.whileTuningBubbleStyle.bubbleTips = new[] { tip };
        var buttons = Fill(Add<ButtonsInGameLayout>("ButtonsLayout", gameCanvas.transform));
        display.landscapeLayouts = new InGameLayout[] { Fill(Add<GesturesInGameLayout>("GesturesLayout", gameCanvas.transform)), buttons };
        // These buttons call methods on this ActionManager directly, whereas the radial mapper's
        // lambdas below resolve ActionManager.Instance at the moment of the gesture.
        buttons.forwardButton.GetComponent<Button>().onClick.AddListener(actions.ForwardAction);
        buttons.recordButton.GetComponent<Button>().onClick.AddListener(actions.RecordAction);
        buttons.uploadButton.GetComponent<Button>().onClick.AddListener(actions.UploadAction);
        buttons.listenButton.GetComponent<Button>().onClick.AddListener(actions.ListenAction);
        buttons.tuneLeftButton.GetComponent<Button>().onClick.AddListener(actions.TuneLeftAction);
        buttons.tuneRightButton.GetComponent<Button>().onClick.AddListener(actions.TuneRightAction);
        display.portraitLayouts = new InGameLayout[0];
        display.chapterLoadingOverlay = Object("ChapterLoadingOverlay", null, false);
        Fill(display);

        var radial = Add<RadialMenuMapper>("RadialMenuMapper", gameCanvas.transform);
        // North maps to upload, east and west to tuning right and left, south to record, double
        // tap to forward, long press to listen, and the magic tap to the menu manager's handler.
        radial.NorthAction.AddListener(() => ActionManager.Instance.UploadAction());
        radial.EastAction.AddListener(() => ActionManager.Instance.TuneRightAction());
        radial.SouthAction.AddListener(() => ActionManager.Instance.RecordAction());
        radial.WestAction.AddListener(() => ActionManager.Instance.TuneLeftAction());
        radial.DoubleTapAction.AddListener(() => ActionManager.Instance.ForwardAction());
        radial.LongPressAction.AddListener(() => ActionManager.Instance.ListenAction());
        radial.MagicTapAction.AddListener(() => MenuManager.Instance.MagicGestureHandler());
        // These name sound effects from SoundEffectNames; east and west share gestureTune.
        radial.northPreTriggerSfx = "gestureUpload";
        radial.eastPreTriggerSfx = "gestureTune";
        radial.southPreTriggerSfx = "gestureRecord";
        radial.westPreTriggerSfx = "gestureTune";

        // ---- menus ----
        GameObject menuCanvas = demo ? BuildDemoMenu(chapterManager, debugMode) : BuildMainMenu(chapterManager, debugMode);
        GameObject pauseCanvas = BuildPauseMenu();
        GameObject settingsCanvas = BuildSettingsMenu(localization.interfaceTexts);
        GameObject endingCanvas = Object("EndingScreenCanvas", null, false);

        var menu = Add<MenuManager>("MenuManager");
        menu.mainMenuCanvas = menuCanvas;
        menu.gameCanvas = gameCanvas;
        menu.pauseMenuCanvas = pauseCanvas;
        menu.settingsMenuCanvas = settingsCanvas;
        menu.endingScreenCanvas = endingCanvas;
        // The ending screen has no View, only this info text under its canvas.
        menu.endingScreenInfo = Text("EndingScreenInfo", endingCanvas.transform);
        menu.radialMenuMapper = radial;

        // This runs after every View call above; a screen registered later would keep its default
        // positions and navigation.
        LayOutScreens();
        if (demo)
        {
            var restart = Add<RestartManager>("RestartManager");
            restart.autoRestart = true;
            restart.autoRestartSeconds = 90f;
            restart.forceLocaleOnRestart = "En";
        }
    }

    /// <summary>
    /// Builds the full game's main menu canvas. A state machine and a MainMenu component sit on the
    /// canvas, and the audio logo, main, warning, chapter select, credits and sign-in views are
    /// each created as its children. The same state machine is handed to the debug mode manager,
    /// and most buttons move between views with msm.Goto.
    /// </summary>
    static GameObject BuildMainMenu(ChapterManager chapterManager, DebugModeManager debugMode)
    {
        GameObject canvas = Object("MainMenuCanvas");
        var msm = canvas.AddComponent<MenuStateMachine.MenuStateMachine>();
        var menu = canvas.AddComponent<MainMenu>();
        Transform t = canvas.transform;
        debugMode.mainMenuMSM = msm;

        menu.audioLogoView = View("audiologo", t);
        // The logo view carries the AudioLogo, whose start sound, whisper voice, visualizer and
        // canvas group are created on it or under it. When it exits, the state machine goes to
        // main.
        var logo = menu.audioLogoView.AddComponent<AudioLogo>();
        logo.sfxStart = Add<AudioSource>("logo", logo.transform);
        logo.sfxStart.clip = Clip("audioLogo", 3f);
        logo.voice = Add<AudioSource>("whisper", logo.transform);
        logo.whispers = new[] { new AudioLogo.Whisper { voiceClip = Clip("whisper1", 1.5f), visualizerTexture = new Texture2D { name = "whisper1" } } };
        logo.canvasGroup = logo.gameObject.AddComponent<CanvasGroup>();
        logo.visualizer = Add<Image>("visualizer", logo.transform).gameObject.AddComponent<FakeBarVisualizerMaterialModifier>();
        logo.exitEvent.AddListener(() => msm.Goto("main"));
        menu.audioLogo = logo;
        menu.visualizer = Add<Image>("MenuVisualizer", t).gameObject.AddComponent<FakeBarVisualizerMaterialModifier>();
        // The hidden tap target: ten taps toggle debug mode; keyboard navigation passes it by.
        Button debugTap = Add<Button>("DebugTapTarget", t);
        debugTap.navigation = new Navigation { mode = Navigation.Mode.None };
        debugTap.onClick.AddListener(debugMode.ToggleProgress);

        menu.mainView = View("main", t);
        Transform main = menu.mainView.transform;
        // New game is kept in a local only so it can be the main view's initial selection.
        // Continue resumes through the chapter manager directly.
        Button newGame = Button("NewGameButton", main, "menu-new-game", () => menu.NewGame());
        menu.continueButton = Button("ContinueButton", main, "menu-continue", () => chapterManager.ResumeChapter()).gameObject;
        menu.chapterSelectButton = Button("ChapterSelectButton", main, "menu-chapter-select", () => msm.Goto("chapterselect")).gameObject;
        Button("SettingsButton", main, "menu-settings", () => MenuManager.Instance.ShowSettings());
        menu.creditsButton = Button("CreditsButton", main, "menu-credits", () => msm.Goto("credits")).gameObject;
        menu.googlePlayGamesButton = Button("GooglePlayGamesButton", main, "menu-play-games", () => msm.Goto("googleplaygames")).gameObject;
        menu.gameCenterAchievementsButton = Button("AchievementsButton", main, "menu-achievements", () => menu.PlatformSpecificAchievementsButton()).gameObject;
        // The custom chapter button sits in the main view but is assigned to the chapter manager,
        // not the menu.
        chapterManager.startCustomButton = Button("StartCustomButton", main, "menu-custom-chapter", () => chapterManager.StartCustomChapter()).gameObject;
        menu.quitGameButton = Button("QuitButton", main, "menu-quit", () => menu.QuitGame()).gameObject;
        Initial(menu.mainView, newGame);

        // This popup has no cancel action, so only its OK button closes it. That button also hands
        // selection back to the main view's initial target.
        menu.screenReaderWarningPopup = View("screenreaderwarning", t, null, true);
        Label("Text", menu.screenReaderWarningPopup.transform, "screen-reader-warning");
        Button ok = Button("ScreenReaderWarningOk", menu.screenReaderWarningPopup.transform, "menu-ok", () =>
        {
            menu.screenReaderWarningPopup.SetActive(false);
            menu.mainView.GetComponent<UIGroupRoot>().SelectInitial();
        });
        Initial(menu.screenReaderWarningPopup, ok);

        // Disclaimer, content warning and its second page chain together through their continue
        // buttons, and the last one starts the tutorial. None of them has a cancel action.
        menu.disclaimerView = View("disclaimer", t);
        Label("Text", menu.disclaimerView.transform, "disclaimer-text");
        Initial(menu.disclaimerView, Button("DisclaimerContinue", menu.disclaimerView.transform, "menu-continue", () => msm.Goto("contentwarning")));
        menu.contentWarningView = View("contentwarning", t);
        Label("Text", menu.contentWarningView.transform, "content-warning-text");
        Initial(menu.contentWarningView, Button("ContentWarningContinue", menu.contentWarningView.transform, "menu-continue", () => msm.Goto("contentwarningmore")));
        menu.contentWarningMoreView = View("contentwarningmore", t);
        Label("Text", menu.contentWarningMoreView.transform, "content-warning-more-text");
        Initial(menu.contentWarningMoreView, Button("StartTutorialButton", menu.contentWarningMoreView.transform, "menu-start", () => chapterManager.StartTutorial()));

        menu.chapterSelectView = View("chapterselect", t, () => msm.Goto("main"));
        menu.chapterSelectBackButton = Button("ChapterSelectBack", menu.chapterSelectView.transform, "menu-back", () => msm.Goto("main")).gameObject;
        // The desktop and mobile containers each hold a pool named Buttons, and both pools share
        // one prefab.
        menu.chapterSelectContainer_DESKTOP = Object("ChapterSelectDesktop", menu.chapterSelectView.transform);
        menu.chapterSelectContainer_MOBILE = Object("ChapterSelectMobile", menu.chapterSelectView.transform);
        menu.chapterSelectButtonsPool_DESKTOP = Add<GameObjectPool>("Buttons", menu.chapterSelectContainer_DESKTOP.transform);
        menu.chapterSelectButtonsPool_DESKTOP.prefab = ChapterSelectButtonPrefab();
        menu.chapterSelectButtonsPool_MOBILE = Add<GameObjectPool>("Buttons", menu.chapterSelectContainer_MOBILE.transform);
        menu.chapterSelectButtonsPool_MOBILE.prefab = menu.chapterSelectButtonsPool_DESKTOP.prefab;
        // Each chapter id gets a sprite fetched under the same name.
        foreach (string id in new[] { "tutorial", "chapter1", "chapter2", "chapter3", "chapter4", "chapter4a", "chapter5" })
            menu.chapterSelectSprites[id] = Sprite(id);

        // Cancelling the credits and pressing back both call ExitCredits.
        menu.creditsView = View("credits", t, () => menu.ExitCredits());
        menu.scrollingCredits = menu.creditsView.AddComponent<ScrollingCredits>();
        menu.scrollingCredits.scrollRect = Add<ScrollRect>("CreditsScroll", menu.creditsView.transform);
        menu.scrollingCredits.speed = 0.02f;
        menu.scrollingCredits.buttonSpeedFactor = 3f;
        menu.scrollingCredits.pauseDuration = 2f;
        menu.scrollingCredits.speedupDuration = 1f;
        // The credits text is the scrolled content, taller than the view.
        menu.scrollingCredits.scrollRect.content = (RectTransform)Label("Text", menu.scrollingCredits.scrollRect.transform, "credits-text").transform;
        menu.scrollingCredits.scrollRect.content.sizeDelta = new Vector2(100, 1000);
        Initial(menu.creditsView, Button("CreditsBack", menu.creditsView.transform, "menu-back", () => menu.ExitCredits()));

        menu.googlePlayGamesView = View("googleplaygames", t, () => msm.Goto("main"));
        // The sign-in toggle passes its new value straight to ToggleGooglePlayLogin.
        menu.googlePlayGamesStatus = Text("Status", menu.googlePlayGamesView.transform);
        menu.googlePlayGamesToggle = Add<Toggle>("SignInToggle", menu.googlePlayGamesView.transform);
        menu.googlePlayGamesToggle.gameObject.AddComponent<AccessibleTMProToggle>();
        menu.googlePlayGamesToggle.onValueChanged.AddListener(v => menu.ToggleGooglePlayLogin(v));
        Initial(menu.googlePlayGamesView, Button("PlayGamesBack", menu.googlePlayGamesView.transform, "menu-back", () => msm.Goto("main")));
        return canvas;
    }

    /// <summary>
    /// Builds the one prefab both chapter select pools use: a Button with highlight and
    /// accessibility components, title and description texts, a background image, the locked
    /// sprite, and white and gray text colours.
    /// </summary>
    static GameObject ChapterSelectButtonPrefab()
    {
        GameObject prefab = Object("ChapterSelectButton", null, false);
        var b = prefab.AddComponent<ChapterSelectButton>();
        b.button = prefab.AddComponent<Button>();
        prefab.AddComponent<SelectableHighlightRule>();
        prefab.AddComponent<AccessibleTMProButton>();
        b.title = Text("Title", prefab.transform);
        b.description = Text("Description", prefab.transform);
        b.background = Add<Image>("Background", prefab.transform);
        b.disabledBackground = Sprite("locked");
        b.defaultTextColor = Color.white;
        b.disabledTextColor = Color.gray;
        return prefab;
    }

    /// <summary>
    /// Builds the demo menu. An intro leads to the disclaimer, whose start button launches the demo
    /// chapter, and an ending view collects an email address and offers a restart. As in the main
    /// menu, one state machine sits on the canvas and is shared with the debug mode manager.
    /// </summary>
    static GameObject BuildDemoMenu(ChapterManager chapterManager, DebugModeManager debugMode)
    {
        GameObject canvas = Object("DemoMenuCanvas");
        var msm = canvas.AddComponent<MenuStateMachine.MenuStateMachine>();
        var menu = canvas.AddComponent<PAX_DemoMenu>();
        Transform t = canvas.transform;
        debugMode.mainMenuMSM = msm;
        // ChapterManager.Start hides this button (the demo has no custom chapter); it must exist.
        chapterManager.startCustomButton = Button("StartCustomButton", t, "menu-custom-chapter", () => chapterManager.StartCustomChapter()).gameObject;
        menu.introView = View("intro", t);
        Label("Text", menu.introView.transform, "demo-intro-text");
        Initial(menu.introView, Button("IntroContinue", menu.introView.transform, "menu-continue", () => msm.Goto("disclaimer")));
        menu.disclaimerView = View("disclaimer", t);
        Label("Text", menu.disclaimerView.transform, "disclaimer-text");
        Initial(menu.disclaimerView, Button("StartDemoButton", menu.disclaimerView.transform, "menu-start", () => menu.StartDemoChapter()));
        menu.endingView = View("ending", t);
        Label("Text", menu.endingView.transform, "demo-ending-text");
        // TypeEmail is called on every change and the typed value is not passed to it; SaveEmail
        // runs from the submit button, whose image starts on the submit sprite.
        menu.inputField = Add<TMP_InputField>("EmailField", menu.endingView.transform);
        menu.inputField.onValueChanged.AddListener(v => menu.TypeEmail());
        Button submit = Button("SubmitEmailButton", menu.endingView.transform, "demo-submit", () => menu.SaveEmail());
        menu.inputButtonImage = submit.gameObject.AddComponent<Image>();
        menu.inputButtonSubmit = Sprite("submit");
        menu.inputButtonDone = Sprite("done");
        menu.inputButtonImage.sprite = menu.inputButtonSubmit;
        Button("RestartButton", menu.endingView.transform, "demo-restart", () => menu.Restart());
        // The email field, not a button, takes the first selection on the ending view.
        Initial(menu.endingView, menu.inputField);
        return canvas;
    }

    /// <summary>
    /// Builds one key binding row whose label and binding texts start as "...", pointing at an
    /// action id with a pole that is Positive unless given. Only with button set does the row get a
    /// Button, which makes it a Selectable that LayOutScreens positions and that can take Initial;
    /// the pause menu's reminder rows have no Button.
    /// </summary>
    static KeyBindingEntry Entry(string name, Transform parent, string action, Rewired.Pole pole = Rewired.Pole.Positive, bool button = false)
    {
        GameObject go = Object(name, parent);
        if (button) { go.AddComponent<Button>(); go.AddComponent<AccessibleTMProButton>(); }
        var e = go.AddComponent<KeyBindingEntry>();
        e.labelText = Text("Label", go.transform, "...");
        e.bindingText = Text("Binding", go.transform, "...");
        e.rewiredActionId = action;
        e.direction = pole;
        return e;
    }

    /// <summary>
    /// The same action ids serve the pause menu's reminders and the remap view's entries, so both
    /// list the same seven actions in this order.
    /// </summary>
    static readonly string[] InGameActions = { "Forward", "Record", "Upload", "Listen", "TuneLeft", "TuneRight", "Pause" };

    /// <summary>
    /// Builds the pause canvas: a pause view whose cancel resumes the game, with its buttons
    /// grouped in a container, and reminder and hints subviews that cancel with msm.Goto("main").
    /// </summary>
    static GameObject BuildPauseMenu()
    {
        GameObject canvas = Object("PauseMenuCanvas", null, false);
        var msm = canvas.AddComponent<MenuStateMachine.MenuStateMachine>();
        var pause = canvas.AddComponent<PauseMenu>();
        Transform t = canvas.transform;
        pause.mainView = View("pause", t, () => ActionManager.Instance.ResumeAction());
        pause.debugModeInfo = Text("DebugInfo", pause.mainView.transform);
        pause.buttonsContainer = Object("Buttons", pause.mainView.transform);
        Transform buttons = pause.buttonsContainer.transform;
        Button resume = Button("ResumeButton", buttons, "pause-resume", () => ActionManager.Instance.ResumeAction());
        pause.hintsButton = Button("HintsButton", buttons, "pause-hints", () => msm.Goto("hints")).gameObject;
        // Both reminder buttons share the pause-controls label key.
        pause.gesturesReminderButton = Button("GesturesReminderButton", buttons, "pause-controls", () => msm.Goto("gesturesReminder")).gameObject;
        pause.physicalReminderButton = Button("PhysicalReminderButton", buttons, "pause-controls", () => msm.Goto("physicalReminder")).gameObject;
        pause.gameCenterAchievementsButton = Button("AchievementsButton", buttons, "menu-achievements", () => pause.ShowAchievementsUI()).gameObject;
        Button("QuitToMenuButton", buttons, "pause-quit", () => MenuManager.Instance.QuitToMenu());
        Button("RestartButton", buttons, "pause-restart", () => MenuManager.Instance.RestartGame());
        Initial(pause.mainView, resume);

        pause.gesturesReminderView = View("gesturesReminder", t, () => msm.Goto("main"));
        Label("Text", pause.gesturesReminderView.transform, "gestures-reminder-text");
        pause.physicalReminderView = View("physicalReminder", t, () => msm.Goto("main"));
        pause.keyBindingEntries = InGameActions.Select(a => Entry(a, pause.physicalReminderView.transform, a)).ToArray();
        pause.hintsView = View("hints", t, () => msm.Goto("main"));
        Transform h = pause.hintsView.transform;
        // The hints view holds three fixed pairs of character and content texts.
        pause.character1 = Text("Character1", h); pause.content1 = Text("Content1", h);
        pause.character2 = Text("Character2", h); pause.content2 = Text("Content2", h);
        pause.character3 = Text("Character3", h); pause.content3 = Text("Content3", h);
        Initial(pause.hintsView, Button("ReplayHintsButton", h, "pause-replay-hints", () => pause.ReplayHints()));
        return canvas;
    }

    /// <summary>
    /// Builds the settings canvas: a main view whose cancel and back both leave settings, plus
    /// language, controls, remap and audio subviews. The language view nests two popup views that
    /// cancel by hiding themselves. The controls screen exists both as a desktop View and as a
    /// mobile plain object, each with its own scheme selector.
    /// </summary>
    static GameObject BuildSettingsMenu(LocalizedStringsCollectionScriptableObject texts)
    {
        GameObject canvas = Object("SettingsMenuCanvas", null, false);
        var msm = canvas.AddComponent<MenuStateMachine.MenuStateMachine>();
        var settings = canvas.AddComponent<SettingsMenu>();
        Transform t = canvas.transform;
        settings.mainView = View("settings", t, () => MenuManager.Instance.ExitSettings());
        Transform main = settings.mainView.transform;
        Button language = Button("LanguageButton", main, "settings-language", () => msm.Goto("language"));
        Button("ControlsButton", main, "settings-controls", () => msm.Goto("controls"));
        Button("AudioButton", main, "settings-audio", () => msm.Goto("audio"));
        Button("SettingsBack", main, "menu-back", () => MenuManager.Instance.ExitSettings());
        Initial(settings.mainView, language);

        settings.languageView = View("language", t, () => msm.Goto("main"));
        Transform lang = settings.languageView.transform;
        settings.languageAudioButton = Button("AudioLanguageButton", lang, "settings-audio-language", () => settings.OpenLanguageAudio()).gameObject;
        settings.currentLanguageAudioLabel = Text("CurrentAudioLanguage", lang);
        settings.languageTextButton = Button("TextLanguageButton", lang, "settings-text-language", () => settings.OpenLanguageText()).gameObject;
        settings.currentLanguageTextLabel = Text("CurrentTextLanguage", lang);
        Initial(settings.languageView, settings.languageAudioButton.GetComponent<Button>());
        // Because this popup is nested under the language view and has its own UIGroupRoot,
        // LayOutScreens lays out its radios in a separate pass and keeps them out of the language
        // view's rows.
        settings.languageAudioView = View("audiolanguage", lang, () => settings.languageAudioView.SetActive(false), true);
        settings.languageAudioSelector = LanguageSelector(settings.languageAudioView.transform, texts);
        settings.languageTextView = View("textlanguage", lang, () => settings.languageTextView.SetActive(false), true);
        settings.languageTextSelector = LanguageSelector(settings.languageTextView.transform, texts);

        settings.controlsView_DESKTOP = View("controls", t, () => msm.Goto("main"));
        // The mobile controls view is a plain object, not registered in Screens, so it gets no
        // layout pass and no UIGroupRoot.
        settings.controlsView_MOBILE = Object("ControlsMobile", t, false);
        settings.controlSchemeSelector_DESKTOP = SchemeSelector(settings.controlsView_DESKTOP.transform);
        settings.controlSchemeSelector_MOBILE = SchemeSelector(settings.controlsView_MOBILE.transform);
        // The first radio, Gestures, becomes the desktop controls view's initial selection.
        Initial(settings.controlsView_DESKTOP, settings.controlSchemeSelector_DESKTOP.radios[0].button);
        Button("RemapButton", settings.controlsView_DESKTOP.transform, "settings-remap", () => msm.Goto("controlsRemap"));

        settings.controlsRemapView = View("controlsRemap", t, () => msm.Goto("controls"));
        var remap = settings.controlsRemapView.AddComponent<ControlsRemapView>();
        Transform r = settings.controlsRemapView.transform;
        // Each axis is paired with a pole: up is positive and down negative on UIVertical, left is
        // negative and right positive on UIHorizontal, and UICancel takes the default positive
        // pole. None of these rows has a Button.
        remap.menuNavigationEntries = new[]
        {
            Entry("UIUp", r, "UIVertical", Rewired.Pole.Positive), Entry("UIDown", r, "UIVertical", Rewired.Pole.Negative),
            Entry("UILeft", r, "UIHorizontal", Rewired.Pole.Negative), Entry("UIRight", r, "UIHorizontal", Rewired.Pole.Positive),
            Entry("UICancel", r, "UICancel")
        };
        // The in-game rows are named Remap plus the action and do get Buttons, so the first of
        // them, RemapForward, can be the view's initial selection.
        remap.inGameEntries = InGameActions.Select(a => Entry("Remap" + a, r, a, Rewired.Pole.Positive, true)).ToArray();
        remap.remapPopup = Object("RemapPopup", r, false);
        // The remap popup is registered without View, so it still gets a layout pass but has no
        // UIGroupRoot.
        Screen("remap", remap.remapPopup);
        remap.remapPopupText = Text("Text", remap.remapPopup.transform);
        Initial(settings.controlsRemapView, remap.inGameEntries[0]);

        settings.audioView = View("audio", t, () => settings.ExitAudio());
        Transform a = settings.audioView.transform;
        settings.stationsVolumeSlider = Add<Slider>("StationsVolume", a);
        SliderLabel(settings.stationsVolumeSlider, "settings-stations-volume");
        settings.stationsVolumePreviewSource = Add<AudioSource>("preview", a);
        settings.SFXVolumeSlider = Add<Slider>("SFXVolume", a);
        SliderLabel(settings.SFXVolumeSlider, "settings-sfx-volume");
        settings.SFXVolumePreviewSource = Add<AudioSource>("preview", a);
        settings.SFXVolumePreviewSource.clip = Clip("sfxPreview", 1f);
        // Each supported language gets its own stations preview clip, keyed by its locale.
        foreach (string locale in LocalizationManager.supportedLanguages)
            settings.stationsVolumePreviewClips[locale] = Clip("stationsPreview" + locale, 2f);
        settings.closedCaptionsToggle = Add<Toggle>("ClosedCaptions", a);
        Label("Label", settings.closedCaptionsToggle.transform, "settings-closed-captions");
        settings.closedCaptionsToggle.gameObject.AddComponent<AccessibleTMProToggle>();
        settings.screenReaderToggle = Add<Toggle>("ScreenReader", a);
        Label("Label", settings.screenReaderToggle.transform, "settings-screen-reader");
        settings.screenReaderToggle.gameObject.AddComponent<AccessibleTMProToggle>();
        Button("AudioBack", a, "menu-back", () => settings.ExitAudio());
        // The captions toggle, not the first slider, is the first selection on the audio view.
        Initial(settings.audioView, settings.closedCaptionsToggle);
        return canvas;
    }

    /// <summary>The slider's label from the interface texts, read by the reader when it is selected.</summary>
    static void SliderLabel(Slider slider, string key)
    {
        slider.gameObject.AddComponent<AccessibleTMProLabel>().m_NameLabel = Label("Label", slider.transform, key).gameObject;
    }

    static SelectionPopupGroup LanguageSelector(Transform parent, LocalizedStringsCollectionScriptableObject texts)
    {
        var group = Add<SelectionPopupGroup>("Selector", parent);
        group.radios = LocalizationManager.supportedLanguages.Select(l =>
        {
            // For language En the key is language-en, and the label is then filled with the En
            // text for that key.
            string key = "language-" + l.ToLowerInvariant();
            Button b = Button(l, group.transform, key);
            // Each language's own name, the same in every locale, as the scene's labels hold it
            // before the popup first opens.
            TextMeshProUGUI label = b.GetComponentInChildren<TextMeshProUGUI>(true);
            label.text = texts.GetLocalizedString("En", key);
            return new SelectionPopupGroup.Radio { name = l, button = b, label = label };
        }).ToArray();
        return group;
    }

    static RadioButtonGroup SchemeSelector(Transform parent)
    {
        var group = Add<RadioButtonGroup>("Scheme", parent);
        group.defaultColor = Color.gray;
        group.selectedColor = Color.white;
        // Three scheme radios are created, each with a Tick image under its button; for example,
        // Gestures gets the label key scheme-gestures.
        group.radios = new[] { "Gestures", "Buttons", "Physical" }.Select(s =>
        {
            Button b = Button(s, group.transform, "scheme-" + s.ToLowerInvariant());
            return new RadioButtonGroup.Radio { name = s, button = b, tick = Add<Image>("Tick", b.transform) };
        }).ToArray();
        return group;
    }
}
