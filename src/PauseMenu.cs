/*
 * Runs a pause menu through a MenuStateMachine with a main page and three subpages: gesture
 * reminder, physical control reminder and hints. Each subpage is reached from main and returns to
 * it. Entering main shows the reminder button for the current control scheme, and the hints button
 * only when hints exist. It then rechains up and down navigation over the buttons still visible.
 * The physical reminder fills each KeyBindingEntry from the Rewired map of player 0's last used
 * controller. The hints page fills three text pairs and plays them. OnEnable reopens main each
 * time the menu is shown.
 */
using Rewired;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.NiceVibrations;
using UnityEngine.UI;
using TMPro;

public class PauseMenu : MonoBehaviour
{

    MenuStateMachine.MenuStateMachine msm;
    public GameObject mainView;
    public GameObject gesturesReminderView;
    public GameObject physicalReminderView;
    public GameObject hintsView;
    public GameObject hintsButton;
    public GameObject gesturesReminderButton;
    public GameObject physicalReminderButton;
    public GameObject gameCenterAchievementsButton;
    public TextMeshProUGUI debugModeInfo;
    public GameObject buttonsContainer;

    [Header("Control Reminder State")]
    public KeyBindingEntry[] keyBindingEntries;

    [Header("Hints Reminder State")]
    public TextMeshProUGUI character1;
    public TextMeshProUGUI content1;
    public TextMeshProUGUI character2;
    public TextMeshProUGUI content2;
    public TextMeshProUGUI character3;
    public TextMeshProUGUI content3;

    void Awake()
    {

        msm = GetComponent<MenuStateMachine.MenuStateMachine>();

        // EnterPause, EnterControlsReminder, EnterHints and ExitHints are handed to the states
        // here and are not called anywhere else in this class.
        msm.AddState(new MenuStateMachine.State("main", new string[] { "gesturesReminder", "hints", "physicalReminder" }, mainView, EnterPause));
        msm.AddState(new MenuStateMachine.State("gesturesReminder", new string[] { "main" }, gesturesReminderView));
        msm.AddState(new MenuStateMachine.State("physicalReminder", new string[] { "main" }, physicalReminderView, EnterControlsReminder));
        msm.AddState(new MenuStateMachine.State("hints", new string[] { "main" }, hintsView, EnterHints, ExitHints));

    }

    void OnEnable()
    {
        msm.Init("main");
    }

    void EnterHints()
    {
        // The last argument picks hint slot 0, 1 or 2, which fills the three character and content
        // pairs in order.
        HintSystemManager.Instance.DisplayHint(character1, content1, 0);
        HintSystemManager.Instance.DisplayHint(character2, content2, 1);
        HintSystemManager.Instance.DisplayHint(character3, content3, 2);
        HintSystemManager.Instance.PlayHints();
    }

    void ExitHints()
    {
        HintSystemManager.Instance.StopHints();
    }

    public void ReplayHints()
    {
        HintSystemManager.Instance.PlayHints();
    }

    void EnterPause()
    {

        if (DebugModeManager.Instance.enabled)
        {
            debugModeInfo.text = DebugModeManager.Instance.GetDebugSequenceInfo();
        }
        else
        {
            debugModeInfo.text = string.Empty;
        }

        // Buttons are toggled before RebuildMainNavigationOrder because that method only chains
        // buttons whose objects are active.
        gesturesReminderButton.SetActive(ActionManager.Instance.currentControlScheme == ActionManager.ControlScheme.Gestures);
        physicalReminderButton.SetActive(ActionManager.Instance.currentControlScheme == ActionManager.ControlScheme.Physical);
        gameCenterAchievementsButton.SetActive(false);
        hintsButton.SetActive(HintSystemManager.Instance.HintsAvailable);
        RebuildMainNavigationOrder();
    }

    void EnterControlsReminder()
    {

        Player playerInput = ReInput.players.GetPlayer(0);
        Controller c = playerInput.controllers.GetLastActiveController();
        // Bindings come from the map in the InGame category with the Default layout for whichever
        // controller was used last, so the list follows the current device.
        ControllerMap map = playerInput.controllers.maps.GetMap(c, "InGame", "Default");

        foreach (KeyBindingEntry keyBinding in keyBindingEntries)
        {

            InputAction action = ReInput.mapping.GetAction(keyBinding.rewiredActionId);

            List<string> keyNames = new List<string>();

            foreach (ActionElementMap elementMap in map.AllMaps)
            {

                // Only elements bound to this entry's action are kept. For axis actions the
                // element must also push in the entry's direction, so a positive entry ignores
                // keys mapped to the negative side.
                if (elementMap.actionId != action.id)
                {
                    continue;
                }

                if (action.type == InputActionType.Axis)
                {
                    if (elementMap.axisContribution != keyBinding.direction)
                    {
                        continue;
                    }
                }

                keyNames.Add(elementMap.elementIdentifierName);

            }

            string actionName = action.descriptiveName;

            if (action.type == InputActionType.Axis)
            {
                actionName = keyBinding.direction == Pole.Positive ? action.positiveDescriptiveName : action.negativeDescriptiveName;
            }

            // Two matching elements named A and B become the text "A, B"; no match gives an empty
            // string.
            string keyNamesStr = string.Join(", ", keyNames.ToArray());

            keyBinding.Init(actionName, keyNamesStr);

        }
    }

    void RebuildMainNavigationOrder()
    {

        // GetComponentsInChildren skips inactive objects by default, so hidden buttons drop out
        // and their neighbours link past them in hierarchy order.
        Button[] buttons = buttonsContainer.GetComponentsInChildren<Button>();
        Button previousButton = null;

        foreach (Button button in buttons)
        {

            // Each button points up to the one before it, and that previous button points down to
            // it; the first button gets no up target.
            Navigation navigation = button.navigation;
            navigation.selectOnUp = previousButton;
            button.navigation = navigation;

            if (previousButton != null)
            {
                navigation = previousButton.navigation;
                navigation.selectOnDown = button;
                previousButton.navigation = navigation;
            }

            previousButton = button;
        }
    }

    public void ShowAchievementsUI()
    {
        UnityEngine.Social.ShowAchievementsUI();
    }
}
