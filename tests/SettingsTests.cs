/*
 * Changes each group of settings through the menu, checks its effect in play, then boots a new
 * session on the same save folder to check it was kept. The groups are text language with
 * captions, the control scheme with a key remap, and the mixer volumes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The settings menu's choices, each seen in play and kept across a restart.</summary>
public class SettingsTests
{
    [Fact]
    public void TextLanguageAndCaptionsChangeWhatIsShownAndAreKept()
    {
        var play = new Play().Type("wait 5", "MenuManager.ShowSettings", "MenuStateMachine.Goto language", "wait 1",
            "SettingsMenu.OpenLanguageText", "wait 1", "click Fr", "wait 1", "UICancel", "MenuStateMachine.Goto audio", "wait 1",
            "click ClosedCaptions", "wait 1", "UICancel", "wait 1", "UICancel", "wait 1");
        // French text changes the menu labels while the audio stays English.
        play.AssertPrinted("[screen] main: Nouvelle partie | Paramètres");
        Assert.True(LocalizationManager.Instance.closedCaptions);
        play.Type("ChapterManager.StartTutorial", "waitfor s'allume").AssertPrinted("[bubble] Tutoriel 93 | Guide: [grésillements] La radio s'allume.");
        // The text is French but the audio is English, so the languages are flagged as mismatched.
        Assert.True(SequenceManager.Instance.LanguageMismatch);
        // The screen reader's language follows the text language.
        Assert.Equal("French", UAP_AccessibilityManager.Language);
        play.Type("quit");

        var restarted = new Play(savePath: play.SavePath).Type("wait 5", "MenuManager.ShowSettings", "MenuStateMachine.Goto language", "wait 1",
            "UICancel", "UICancel", "wait 1").AssertPrinted("[screen] main: Nouvelle partie", "[screen] language: Langue audio | English | Langue du texte | Français");
        Assert.Equal("Fr", LocalizationManager.Instance.CurrentTextLocale);
        Assert.True(LocalizationManager.Instance.closedCaptions);
        // Choosing French audio as well clears the mismatch, and the sequence content comes in
        // French.
        restarted.Type("SettingsMenu.SelectAudioLocale Fr", "ChapterManager.StartTutorial", "wait 1");
        Assert.False(SequenceManager.Instance.LanguageMismatch);
        Assert.Equal("[grésillements] La radio s'allume.", SequenceManager.Instance.Get("42379000").content);
    }

    [Fact]
    public void ControlSchemeSwitchesTheLayoutAndRemapsChangeTheKey()
    {
        string[] controls = { "MenuManager.ShowSettings", "MenuStateMachine.Goto controls", "wait 1" };
        var play = new Play().Type("wait 5").Type(controls).Type("click Buttons", "wait 1", "UICancel", "wait 1", "UICancel", "wait 1",
            "ChapterManager.StartTutorial", "wait 3", "click recordButton", "wait 1");
        // The Buttons scheme shows the second landscape layout, whose record button records.
        Assert.True(DisplayManager.Instance.landscapeLayouts[1].gameObject.activeSelf);
        play.AssertPrinted("[sfx] recordStart");
        // Under the Physical scheme, Record is remapped to K.
        play.Type("Escape", "wait 1", "click QuitToMenuButton", "wait 1").Type(controls).Type("click Physical", "wait 1",
            "MenuStateMachine.Goto controlsRemap", "wait 1", "click RemapRecord", "wait 1", "K", "wait 1");
        play.AssertPrinted("[screen] remap: Press a key for Record");
        // When no key is pressed within the next 6 seconds, the popup closes and menu navigation
        // is back on.
        play.Type("click RemapUpload", "wait 6");
        Assert.False(Object.FindObjectOfType<ControlsRemapView>().remapPopup.activeSelf);
        Assert.True(UnityEngine.EventSystems.EventSystem.current.sendNavigationEvents);
        play.Type("UICancel", "wait 1", "UICancel", "wait 1", "UICancel", "wait 1", "ChapterManager.StartTutorial", "wait 3", "R", "wait 1");
        // After the remap R no longer records, but K does.
        Assert.Single(play.Lines, l => l == "[sfx] recordStart");
        play.Type("K", "wait 1");
        Assert.Equal(2, play.Lines.Count(l => l == "[sfx] recordStart"));

        new Play(savePath: play.SavePath).Type("wait 5");
        // The new session loads the saved key mapping and control scheme.
        Assert.Equal(new[] { KeyCode.K }, Rewired.ReInput.mapping.KeysFor("Record").ToArray());
        Assert.Equal(ActionManager.ControlScheme.Physical, ActionManager.Instance.currentControlScheme);
    }

    [Fact]
    public void VolumesSetTheMixerInDecibelsAndAreKept()
    {
        var play = new Play().Type("wait 5", "MenuManager.ShowSettings", "MenuStateMachine.Goto audio", "wait 1",
            "SettingsMenu.ChangeVolume StationsVolume 0.5", "SettingsMenu.ChangeVolume SFXVolume 0");
        var mixer = Object.FindObjectOfType<AudioMixerSettingsManager>().mainMixer;
        mixer.GetFloat("StationsVolume", out float stations);
        mixer.GetFloat("SFXVolume", out float sfx);
        // A volume of 0.5 becomes 20·log10(0.5) ≈ −6.02 dB, and 0 becomes negative infinity.
        Assert.Equal(-6.02f, stations, 2);
        Assert.True(float.IsNegativeInfinity(sfx));
        // Each volume change plays its preview sound.
        play.AssertPrinted("[preview] stationsPreviewEn", "[preview] sfxPreview");
        play.Type("quit");

        new Play(savePath: play.SavePath).Type("wait 1");
        Object.FindObjectOfType<AudioMixerSettingsManager>().mainMixer.GetFloat("StationsVolume", out stations);
        Assert.Equal(-6.02f, stations, 2);
    }
}
