// Stand-in for UAP (the accessibility plugin, a screen reader): speech is printed as "[speech] text" lines.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public static class UAP_AccessibilityManager
{
    const string ExplicitDisableKey = "UAP_Explicit_Disable";
    const float DoubleTapSeconds = 0.4f;

    /// <summary>Whether buttons and toggles that can't be used are still read.</summary>
    public static bool SpeakDisabledInteractables = true;

    static bool loaded;
    static bool enabled;
    static bool paused;
    static GameObject lastSelected;
    static int lastTouchCount;
    static float lastTwoFingerTap = -1f;
    static readonly List<Action> pauseToggledCallbacks = new List<Action>();

    static UAP_AccessibilityManager()
    {
        Engine.PostUpdate += OnPostUpdate;
        Engine.Resetting += OnResetting;
    }

    /// <summary>Starts disabled unless the settings stored "UAP_Explicit_Disable" = 0.</summary>
    static void Load()
    {
        if (loaded) return;
        loaded = true;
        enabled = PlayerPrefs.HasKey(ExplicitDisableKey) && PlayerPrefs.GetInt(ExplicitDisableKey) == 0;
    }

    public static bool IsEnabled()
    {
        Load();
        return enabled;
    }

    public static bool IsActive()
    {
        return IsEnabled() && !paused;
    }

    /// <summary>Turns the reader on or off and stores the choice; the mode change callbacks are not called.</summary>
    public static void EnableAccessibility(bool enable, bool readNotification = false)
    {
        Load();
        PlayerPrefs.SetInt(ExplicitDisableKey, enable ? 0 : 1);
        if (enable == enabled) return;
        if (!enable && readNotification) Say("Accessibility mode disabled");
        enabled = enable;
        lastSelected = null;
        if (enable && readNotification) Say("Accessibility mode enabled");
    }

    /// <summary>While paused the reader doesn't follow the selection; on resuming it reads the current one.</summary>
    public static void PauseAccessibility(bool pause)
    {
        if (paused && !pause) lastSelected = null;
        paused = pause;
    }

    public static void RegisterOnPauseToggledCallback(Action callback)
    {
        pauseToggledCallbacks.Add(callback);
    }

    /// <summary>Only EnableAccessibility changes the mode here, and it calls no callbacks.</summary>
    public static void RegisterAccessibilityModeChangeCallback(Action<bool> callback)
    {
    }

    /// <summary>Speech is printed as given, so the language changes nothing.</summary>
    /// <summary>The language the reader speaks in, as the game last set it.</summary>
    public static string Language { get; private set; } = "English";

    public static void SetLanguage(string languageName)
    {
        Language = languageName;
    }

    /// <summary>The plugin's own phrase for a key; no phrase tables are loaded here, so the key itself.</summary>
    public static string Localize(string key)
    {
        return key;
    }

    public static bool GetSpeakDisabledInteractables()
    {
        return SpeakDisabledInteractables;
    }

    /// <summary>Speaks the text when the reader is enabled (also while paused).</summary>
    public static void Say(string text, bool canBeInterrupted = true, bool allowVoiceOver = true, UAP_AudioQueue.EInterrupt interrupts = UAP_AudioQueue.EInterrupt.None)
    {
        if (!IsEnabled() || string.IsNullOrEmpty(text)) return;
        Engine.Log("[speech] " + text);
    }

    static void OnPostUpdate()
    {
        DetectPauseGesture();
        if (!IsActive()) return;
        EventSystem eventSystem = EventSystem.current;
        GameObject selected = eventSystem != null ? eventSystem.currentSelectedGameObject : null;
        if (selected == lastSelected) return;
        lastSelected = selected;
        if (selected == null) return;
        UAP_BaseElement element = selected.GetComponent<UAP_BaseElement>();
        if (element == null || !element.IsElementActive()) return;
        string value = element.GetCurrentValueAsText();
        Say(string.IsNullOrEmpty(value) ? element.GetText() : element.GetText() + ", " + value);
    }

    /// <summary>Two fingers touching down twice within 0.4 seconds toggles the pause.</summary>
    static void DetectPauseGesture()
    {
        int touches = Input.touchCount;
        bool twoFingerTap = touches == 2 && lastTouchCount < 2;
        lastTouchCount = touches;
        if (!twoFingerTap || !IsEnabled()) return;
        float now = Time.realtimeSinceStartup;
        if (lastTwoFingerTap >= 0f && now - lastTwoFingerTap <= DoubleTapSeconds)
        {
            lastTwoFingerTap = -1f;
            foreach (Action callback in pauseToggledCallbacks.ToArray())
            {
                if (callback.Target is UnityEngine.Object owner && !owner) continue;
                try { callback(); } catch (Exception e) { Debug.LogException(e); }
            }
        }
        else
        {
            lastTwoFingerTap = now;
        }
    }

    static void OnResetting()
    {
        loaded = false;
        enabled = false;
        paused = false;
        lastSelected = null;
        lastTouchCount = 0;
        lastTwoFingerTap = -1f;
        SpeakDisabledInteractables = true;
        pauseToggledCallbacks.Clear();
    }
}

public static class UAP_AudioQueue
{
    public enum EInterrupt { None, Elements, All }
}

public static class AccessibleUIGroupRoot
{
    public enum EUIElement { EUndefined, EButton, ELabel, EToggle }
}
