/*
 * Builds the settings menu on a MenuStateMachine. Awake registers the states with their views and
 * enter callbacks, and wires the selectors, toggles and sliders to handlers. Each handler pushes
 * the choice into a manager singleton, and captions and screen-reader choices also go to
 * PlayerPrefs. Enabling the component returns the machine to main.
 */
#define U_SINGLE_DECK
#define USE_REWIRED
using System;
using System.Collections.Generic;

using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.Serialization;
using Sirenix.OdinInspector;
using MenuStateMachine;
using Rewired;
using UnityEngine.Audio;
using UnityEngine.EventSystems;

public class SettingsMenu : SerializedMonoBehaviour {
  MenuStateMachine.MenuStateMachine msm;

  public GameObject mainView;

  public GameObject languageView;
  public GameObject languageAudioView;
  public GameObject languageTextView;

  public GameObject controlsView_MOBILE;
  public GameObject controlsView_DESKTOP;
  public GameObject controlsRemapView;

  public GameObject audioView;

  public GameObject languageAudioButton;
  public SelectionPopupGroup languageAudioSelector;
  public TextMeshProUGUI currentLanguageAudioLabel;

  public GameObject languageTextButton;
  public SelectionPopupGroup languageTextSelector;
  public TextMeshProUGUI currentLanguageTextLabel;

  RadioButtonGroup controlSchemeSelector;
  public RadioButtonGroup controlSchemeSelector_MOBILE;
  public RadioButtonGroup controlSchemeSelector_DESKTOP;

  public Toggle closedCaptionsToggle;
  public Toggle screenReaderToggle;

  public Slider stationsVolumeSlider;
  public AudioSource stationsVolumePreviewSource;
  public Slider SFXVolumeSlider;
  public AudioSource SFXVolumePreviewSource;

  // Keys should map to LocalizationManager languages
  // Used when playing a preview while changing the volumes
  public Dictionary<string, AudioClip> stationsVolumePreviewClips = new Dictionary<string, AudioClip>();

  void Awake() {
    msm = GetComponent<MenuStateMachine.MenuStateMachine>();
    // Only main lists several targets. Each substate lists main, or controls for the remap state,
    // as its only way back, so a direct move between sibling substates is rejected.
    msm.AddState(new MenuStateMachine.State("main", new string[] {"language", "accessibility", "audio", "controls", }, mainView));
    msm.AddState(new MenuStateMachine.State("language", new string[] {"main"}, languageView, EnterLanguage));
    msm.AddState(new MenuStateMachine.State("controls", new string[] {"main", "controlsRemap"}, controlsView_DESKTOP, EnterControlsDesktop));
    msm.AddState(new MenuStateMachine.State("controlsRemap", new string[] {"controls"}, controlsRemapView, EnterControlsRemap));
    msm.AddState(new MenuStateMachine.State("audio", new string[] {"main"}, audioView, EnterAudio));

    // The desktop group is chosen before subscribing, so both the scheme callback and
    // EnterControlsDesktop use it.
    controlSchemeSelector = controlSchemeSelector_DESKTOP;

    languageAudioSelector.OnRadioSelected += SelectAudioLocale;
    languageTextSelector.OnRadioSelected += SelectTextLocale;

    controlSchemeSelector.OnRadioSelected += SelectControlScheme;

    // The listeners ignore the passed value and read the control itself, so each handler receives
    // the control's current state.
    closedCaptionsToggle.onValueChanged.AddListener((bool a) => { ToggleClosedCaptions(closedCaptionsToggle); });
    screenReaderToggle.onValueChanged.AddListener((bool a) => { ToggleScreenReader(screenReaderToggle); });

    // These parameter names also select the preview source in ChangeVolume, and they match the
    // PlayerPrefs keys that EnterAudio reads.
    stationsVolumeSlider.onValueChanged.AddListener((float a) => { ChangeVolume("StationsVolume", stationsVolumeSlider.value); });
    SFXVolumeSlider.onValueChanged.AddListener((float a) => { ChangeVolume("SFXVolume", SFXVolumeSlider.value); });
  }

  public void EnterLanguage() {
    // The selectors are initialised before the labels are refreshed, because RefreshLanguageLabels
    // reads each selector's current selection.
    languageAudioSelector.Init(LocalizationManager.Instance.CurrentAudioLocale);
    languageTextSelector.Init(LocalizationManager.Instance.CurrentTextLocale);

    RefreshLanguageLabels();
  }

  public void RefreshLanguageLabels() {
    currentLanguageAudioLabel.text = languageAudioSelector.CurrentSelected().label.text;
    currentLanguageTextLabel.text = languageTextSelector.CurrentSelected().label.text;
  }

  public void SelectAudioLocale(string locale) {
    LocalizationManager.Instance.SwitchAudioLanguage(locale);
    // Closes the popup, then returns focus to the button that opened it, before updating the
    // labels.
    languageAudioView.SetActive(false);
    languageView.GetComponent<UIGroupRoot>().ForceSelection(languageAudioButton);
    RefreshLanguageLabels();
  }

  public void SelectTextLocale(string locale) {
    LocalizationManager.Instance.SwitchTextLanguage(locale);
    languageTextView.SetActive(false);
    languageView.GetComponent<UIGroupRoot>().ForceSelection(languageTextButton);
    RefreshLanguageLabels();
  }

  public void OpenLanguageText() {
    // This must be set before activation, because UIGroupRoot.OnEnable selects initialTarget when
    // it has no earlier selection; the popup therefore opens on the current locale.
    languageTextView.GetComponent<UIGroupRoot>().initialTarget = languageTextSelector.CurrentSelected().button.gameObject;
    languageTextView.SetActive(true);
  }

  public void OpenLanguageAudio() {
    languageAudioView.GetComponent<UIGroupRoot>().initialTarget = languageAudioSelector.CurrentSelected().button.gameObject;
    languageAudioView.SetActive(true);
  }

  public void EnterControlsMobile() {
    controlSchemeSelector.Init(ActionManager.Instance.currentControlScheme.ToString());
  }

  public void SelectControlScheme(string scheme) {
    // Enum.Parse throws if the radio value is not a ControlScheme name. The selector is
    // initialised from currentControlScheme.ToString(), so its values follow the enum names.
    // DisplayManager.Init then reruns with the new scheme.
    ActionManager.Instance.SetControlScheme((ActionManager.ControlScheme)Enum.Parse(typeof(ActionManager.ControlScheme), scheme));
    DisplayManager.Instance.Init();
  }

  public void EnterControlsDesktop() {
    controlSchemeSelector.Init(ActionManager.Instance.currentControlScheme.ToString());
  }

  public void EnterControlsRemap() {
    // Stores 1 under ScreenReaderControlsWarning each time the remap view is entered, before the
    // view initialises.
    PlayerPrefs.SetInt("ScreenReaderControlsWarning", 1);

    controlsRemapView.GetComponent<ControlsRemapView>().Init();
  }

  public void EnterAudio() {
    // Both sliders default to 1 when nothing was saved. Setting a value that differs fires
    // onValueChanged, which calls ChangeVolume and can start a preview.
    stationsVolumeSlider.value = PlayerPrefs.GetFloat("StationsVolume", 1f);
    SFXVolumeSlider.value = PlayerPrefs.GetFloat("SFXVolume", 1f);

    // Setting isOn to a different value also fires the toggle listeners, which write that value
    // back.
    closedCaptionsToggle.isOn = LocalizationManager.Instance.closedCaptions;

    screenReaderToggle.isOn = UAP_AccessibilityManager.IsEnabled();
  }

  public void ChangeVolume(string parameter, float value) {
    AudioSource previewSource;
    // The stations clip is looked up by the current audio locale; a locale missing from the
    // dictionary throws. The other source is stopped, so only one preview plays at a time.
    if (parameter == "StationsVolume") {
      previewSource = stationsVolumePreviewSource;
      previewSource.clip = stationsVolumePreviewClips[LocalizationManager.Instance.CurrentAudioLocale];
      SFXVolumePreviewSource.Stop();
    } else {
      previewSource = SFXVolumePreviewSource;
      stationsVolumePreviewSource.Stop();
    }

    // The preview starts only when it is not already playing, so dragging a slider does not
    // restart the clip on every change.
    if(!previewSource.isPlaying) {
      previewSource.Stop();
      previewSource.Play();
    }

    AudioMixerSettingsManager.Instance.Set(parameter, value);
  }

  public void ToggleClosedCaptions(Toggle t) {
    LocalizationManager.Instance.closedCaptions = t.isOn;
    PlayerPrefs.SetInt("ClosedCaptions", t.isOn ? 1 : 0);
  }

  public void ToggleScreenReader(Toggle t) {
    
    // The stored flag is the inverse of the toggle: on writes 0 and off writes 1.
    PlayerPrefs.SetInt("UAP_Explicit_Disable", t.isOn ? 0 : 1);
    UAP_AccessibilityManager.EnableAccessibility(t.isOn, false);
  }

  public void ExitAudio() {
    // Both previews are stopped before leaving, so no clip keeps playing after the audio view
    // closes.
    SFXVolumePreviewSource.Stop();
    stationsVolumePreviewSource.Stop();
    msm.Goto("main");
  }

  void OnEnable() {
    // Init exits whichever state is current and enters main. Reopening the menu therefore always
    // starts at main.
    msm.Init("main");
  }
}
