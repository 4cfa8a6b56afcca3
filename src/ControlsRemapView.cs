/*
 * Lists the bindings of Rewired player 0 in two sets of rows and lets the player rebind the
 * in-game rows. Init picks a controller and fills both lists. Clicking an in-game row clears that
 * action's bindings, shows a prompt and starts the shared InputMapper. When the mapper stops,
 * OnInputMapped hides the prompt, reloads the lists and saves the controller data. LateUpdate then
 * restores UI navigation and reselects the clicked row.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ControlsRemapView : MonoBehaviour
{
    [Sirenix.OdinInspector.ShowInInspector]
    public KeyBindingEntry[] menuNavigationEntries;
    public KeyBindingEntry[] inGameEntries;

    private Player currentPlayer;
    private Controller currentController;

    private bool listening;
    private bool reEnableNavigationEvents;
    private GameObject preBindSelectedGameObject;
    public InputAction currentActionToRebind;
    public GameObject remapPopup;
    public TMPro.TextMeshProUGUI remapPopupText;

    /// <summary>
    /// OnInputMapped handles every stop of the default InputMapper, so this one subscription serves
    /// every rebind started by StartMapping.
    /// </summary>
    public void Awake()
    {
        // Set up event handlers to catch the rewired input 
        InputMapper.Default.StoppedEvent += OnInputMapped;
    }

    public void Init()
    {
        remapPopup.SetActive(false);

        // Get the rewired player and controller
        currentPlayer = ReInput.players.GetPlayer(0);
        // The most recently used device decides which maps are shown and saved. When none has been
        // used yet, the first keyboard is used.
        currentController = currentPlayer.controllers.GetLastActiveController();
        if(currentController == null) currentController = currentPlayer.controllers.GetController(ControllerType.Keyboard, 0);

        // Populate the lists
        PopulateMenuPrefabs();
        PopulateInGamePrefabs();
    }

    public void LateUpdate()
    {
        // Navigation is restored in the LateUpdate after the mapper stops rather than inside
        // OnInputMapped. The row clicked in StartMapping is then selected again.
        if(reEnableNavigationEvents)
        {
            EventSystem.current.sendNavigationEvents = true;
            reEnableNavigationEvents = false;
            EventSystem.current.SetSelectedGameObject(preBindSelectedGameObject);
        }
    }

    public void PopulateMenuPrefabs()
    {
        // Get the existing map from Rewired Input
        ControllerMap map = currentPlayer.controllers.maps.GetMap(currentController, "Default", "Default");

        foreach(var entry in menuNavigationEntries)
        {
            InputAction action = ReInput.mapping.GetAction(entry.rewiredActionId);

            // Find the buttons and populate the bindings
            System.Collections.Generic.List<string> bindings = new System.Collections.Generic.List<string>();

            // Loop through and get all the bindings (ActionElementMaps) for the UI Nav actions.
            foreach (ActionElementMap aem in map.AllMaps)
            {
                if (aem.actionId != action.id) continue;
                // Only keyboard maps use the row's direction to filter axis bindings. On other
                // controllers, every element bound to the axis is listed on the row.
                if ((action.type == InputActionType.Axis && map.controllerType == ControllerType.Keyboard) && entry.direction != aem.axisContribution) continue;
                bindings.Add(aem.elementIdentifierName);
            }
            string label = action.descriptiveName;
            // Axis rows show the name of the pole they stand for; for example, a Positive row
            // shows positiveDescriptiveName.
            if (action.type == InputActionType.Axis) label = entry.direction == Pole.Positive ? action.positiveDescriptiveName : action.negativeDescriptiveName;

            string binding = string.Join(", ", bindings.ToArray());
            entry.Init(label, binding);
        }
    }


    public void PopulateInGamePrefabs()
    {
        // Get the existing map from Rewired Input
        ControllerMap inGameMap = currentPlayer.controllers.maps.GetMap(currentController, "InGame", "Default");

        foreach (var entry in inGameEntries)
        {
            InputAction action = ReInput.mapping.GetAction(entry.rewiredActionId);

            // Find the buttons and populate the bindings
            System.Collections.Generic.List<string> bindings = new System.Collections.Generic.List<string>();

            // Loop through and get all the bindings (ActionElementMaps) for the in-game actions.
            foreach (ActionElementMap aem in inGameMap.AllMaps)
            {
                if (aem.actionId != action.id) continue;
                // Unlike the menu list, this direction filter applies to every controller type.
                if (action.type == InputActionType.Axis && entry.direction != aem.axisContribution) continue;
                bindings.Add(aem.elementIdentifierName);
            }

            // Change the label and binding label
            string label = action.descriptiveName;
            if (action.type == InputActionType.Axis) label = entry.direction == Pole.Positive ? action.positiveDescriptiveName : action.negativeDescriptiveName;

            string binding = string.Join(", ", bindings.ToArray());
            entry.Init(label, binding);

            // Init runs again after each rebind, so the old listener is removed first; otherwise
            // one click would start several mappings.
            entry.gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
            entry.gameObject.GetComponent<Button>().onClick.AddListener(() => StartMapping(inGameMap, action, entry));
        }

    }


    public void ClearElementMap(ControllerMap map, InputAction action, KeyBindingEntry entry)
    {
        // Walks from the end so that deleting an entry does not shift the indices still to be
        // visited.
        for (int i = map.AllMaps.Count - 1; i >= 0; i--)
        {
            ActionElementMap aem = map.AllMaps[i];
            if (aem.actionId != action.id) continue;
            // Axis bindings of the other pole are kept, so rebinding one direction leaves the
            // opposite one intact.
            if (action.type == InputActionType.Axis && aem.axisContribution != entry.direction) continue;
            map.DeleteElementMap(aem.id);
        }
    }

    public void StartMapping(ControllerMap map, InputAction action, KeyBindingEntry entry)
    {
        // This will allow us to return to the correct selected button after rebinding.
        preBindSelectedGameObject = entry.gameObject;

        // Get our InputMapper
        InputMapper.Context mappingContext = new InputMapper.Context();
        mappingContext.actionId = action.id;
        mappingContext.controllerMap = map;
        mappingContext.actionRange = entry.direction == Pole.Positive ? AxisRange.Positive : AxisRange.Negative;
        // Existing bindings for this action and direction are removed before listening, so the
        // captured input replaces them rather than adding to them. If the mapper stops without a
        // new input, they stay removed.
        ClearElementMap(map, action, entry);

        // Trigger rebind
        remapPopup.SetActive(true);
        remapPopupText.text = LocalizationManager.Instance.GetText("controls-remap-prompt") + " " + entry.labelText.text;
        currentActionToRebind = action;
        // Navigation events are switched off while listening so the input being captured does not
        // also move the UI selection.
        InputMapper.Default.Start(mappingContext);

        // Kill navigation events
        EventSystem.current.sendNavigationEvents = false;
    }

    public void OnInputMapped(InputMapper.StoppedEventData data)
    {
        Debug.Log("InputMapped");
        remapPopup.SetActive(false);
        // Init rebuilds both lists from the updated maps and picks currentController again, so the
        // save below uses whichever controller is last active at this point.
        Init();
        ReInput.userDataStore.SaveControllerData(currentPlayer.id, currentController.type, currentController.id);

        // Picked up by the next LateUpdate.
        reEnableNavigationEvents = true;

    }
}
