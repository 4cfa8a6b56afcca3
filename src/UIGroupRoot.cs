/*
 * Manages controller focus for one UI group through the EventSystem and Rewired player 0. On
 * enable it restores the last selection or falls back to initialTarget. Update tracks the
 * selection and handles cancel and lost-focus navigation. The shared static popupActive flag makes
 * groups that are not popups ignore input while a popup is open.
 */
using Rewired;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Sirenix.OdinInspector;
using MenuStateMachine;

public class UIGroupRoot : MonoBehaviour {
  /// <summary>
  /// Shared by every group: a popup sets it to true on enable and to false on disable.
  /// </summary>
  public static bool popupActive;

  public GameObject initialTarget;
  public bool isPopup;

  GameObject prevSelectedGameObject;

  public UnityEvent CancelEvent;

  Player player;

  void Awake() {
    player = ReInput.players.GetPlayer(0);
  }

  void OnEnable() {
    if (isPopup) popupActive = true;
    if (prevSelectedGameObject == null) {
      SelectInitial();
    } else {
      SelectPrevious();
    }
  }

  void OnDisable() {
    if (isPopup) popupActive = false;
  }

  void Update() {
    GameObject current = EventSystem.current.currentSelectedGameObject;
    if (prevSelectedGameObject != current) {
      prevSelectedGameObject = current;
    }

    // Cancel is ignored while the EventSystem's navigation events are off. It also fires only when
    // no popup is active or when this group is itself the popup.
    if (CancelEvent != null && EventSystem.current.sendNavigationEvents && player.GetButtonDown("UICancel")) {
      if (!popupActive || isPopup) {
        TriggerCancel();
      }
    }

    if (!popupActive || isPopup) {
      bool vert = player.GetAxis("UIVertical") != 0;
      bool horz = player.GetAxis("UIHorizontal") != 0;
      if (vert || horz) {
        // Navigating with nothing selected, or with the selection hidden, moves focus back to
        // initialTarget, except while the accessibility manager is active.
        if (current == null || !current.activeInHierarchy) {
          if (!UAP_AccessibilityManager.IsActive()) {
            SelectInitial();
          }
        }
      }
    }
  }

  //selectable or controller
  public void ForceSelection(GameObject target) {
    EventSystem.current.SetSelectedGameObject(target);
    // Recording the target here makes a later re-enable restore this target rather than an older
    // selection.
    prevSelectedGameObject = target;
  }

  public void SelectPrevious() {
    EventSystem.current.SetSelectedGameObject(prevSelectedGameObject);
  }

  public void SelectInitial() {
    if (initialTarget != null) {
      EventSystem.current.SetSelectedGameObject(initialTarget);
    }
  }

  public void TriggerCancel() {
    CancelEvent.Invoke();
    // After a cancel, the next enable selects initialTarget instead of the last selection.
    prevSelectedGameObject = initialTarget;
  }
}
