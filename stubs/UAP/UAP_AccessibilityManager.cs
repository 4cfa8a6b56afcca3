// Stand-in for UAP (the accessibility plugin, a screen reader): speech is printed as "[speech] text" lines.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class UAP_AccessibilityManager
{
    const string ExplicitDisableKey = "UAP_Explicit_Disable";
    const float DoubleTapSeconds = 0.4f;

    static bool loaded;
    static bool enabled;
    static bool paused;
    static GameObject lastSelected;
    static AccessibleUIGroupRoot lastRoot;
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
        enabled = enable;
        lastSelected = null;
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

    public static void UnregisterOnPauseToggledCallback(Action callback)
    {
        pauseToggledCallbacks.Remove(callback);
    }

    /// <summary>Only EnableAccessibility changes the mode here, and it calls no callbacks.</summary>
    public static void RegisterAccessibilityModeChangeCallback(Action<bool> callback)
    {
    }

    public static void UnregisterAccessibilityModeChangeCallback(Action<bool> callback)
    {
    }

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

    /// <summary>Buttons and toggles that can't be used are still read.</summary>
    public static bool GetSpeakDisabledInteractables()
    {
        return true;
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
        // A screen that closed is read again when it opens.
        if (lastRoot != null && !lastRoot.gameObject.activeInHierarchy)
        {
            lastRoot = null;
            lastSelected = null;
        }
        if (selected == lastSelected) return;
        UAP_BaseElement element = selected != null ? selected.GetComponent<UAP_BaseElement>() : null;
        // An element is read once it shows and its text is there.
        if (element != null && (!element.IsElementActive() || string.IsNullOrEmpty(element.GetText()))) return;
        lastSelected = selected;
        if (element == null) return;
        AccessibleUIGroupRoot root = selected.GetComponentInParent<AccessibleUIGroupRoot>();
        if (root != lastRoot)
        {
            lastRoot = root;
            if (root != null) root.ReadLabels();
        }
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
        lastRoot = null;
        lastTouchCount = 0;
        lastTwoFingerTap = -1f;
        pauseToggledCallbacks.Clear();
    }
}

public static class UAP_AudioQueue
{
    public enum EInterrupt { None, Elements, All }
}

/// <summary>A screen: when it opens, the reader reads its labels in order before its selected element.</summary>
public class AccessibleUIGroupRoot : MonoBehaviour
{
    public enum EUIElement { EUndefined, EButton, ELabel, EToggle }

    /// <summary>Says the screen's own labels: not those of a control or of a screen inside it.</summary>
    public void ReadLabels()
    {
        foreach (UAP_BaseElement label in gameObject.GetComponentsInChildren<UAP_BaseElement>())
        {
            if (label.m_Type != EUIElement.ELabel || label.gameObject.GetComponentInParent<AccessibleUIGroupRoot>() != this) continue;
            if (label.gameObject.GetComponentInParent<Selectable>() == null && label.IsElementActive()) UAP_AccessibilityManager.Say(label.GetText());
        }
    }
}
