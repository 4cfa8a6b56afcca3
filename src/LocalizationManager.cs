/*
 * Chooses and persists the player's text and audio locales and the closed-caption setting, and
 * resolves interface strings for the text locale from a localized-strings asset. Awake restores
 * each setting from PlayerPrefs, falling back to the device language or to captions off, and tells
 * the accessibility plugin the text language. GetText works through a chain of fallbacks that
 * return a readable marker rather than throwing. Changing the text locale saves it and redraws the
 * text components that registered themselves.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager : MonoBehaviour
{
    public bool debug_ShowKeys = false;

    public LocalizedStringsCollectionScriptableObject interfaceTexts;

    void Awake()
    {
        instance = this;

        // A stored choice wins over the device language, so a locale picked in settings survives
        // restarts.
        if (PlayerPrefs.HasKey("CurrentTextLocale"))
        {
            CurrentTextLocale = PlayerPrefs.GetString("CurrentTextLocale");
        }
        else
        {
            CurrentTextLocale = GetSystemLanguage();
        }
        UAP_AccessibilityManager.SetLanguage(LocaleToLanguage(CurrentTextLocale));

        if (PlayerPrefs.HasKey("CurrentAudioLocale"))
        {
            CurrentAudioLocale = PlayerPrefs.GetString("CurrentAudioLocale");
        }
        else
        {
            CurrentAudioLocale = GetSystemLanguage();
        }

        if (PlayerPrefs.HasKey("ClosedCaptions"))
        {
            // Captions are stored as an int, with 1 meaning on and any other value off.
            closedCaptions = PlayerPrefs.GetInt("ClosedCaptions") == 1;
        }
        else
        {
            closedCaptions = false;
        }
    }

    void Start()
    {

    }

    /// <summary>
    /// Maps the device language to a supported locale code; any language other than the four listed
    /// becomes En.
    /// </summary>
    static private string GetSystemLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.French: return "Fr";
            case SystemLanguage.Spanish: return "Es";
            case SystemLanguage.German: return "De";
            case SystemLanguage.Italian: return "It";
            case SystemLanguage.English:
            default:
                return "En";
        }

    }
    /// <summary>
    /// Turns a locale code into the language name passed to the accessibility plugin; codes other
    /// than the five listed give Unknown.
    /// </summary>
    public string LocaleToLanguage(string locale)
    {
        switch (locale)
        {
            case "Fr": return "French";
            case "Es": return "Spanish";
            case "De": return "German";
            case "En": return "English";
            case "It": return "Italian";

            default:
                return "Unknown";
        }
    }
    /// <summary>
    /// Fallback order: the debug flag returns the raw key, and a missing asset, locale or key
    /// returns an error message. An empty translation falls back to English where it can. Example:
    /// locale Fr with an empty French value and the English value Play returns Play, unless debug
    /// mode is on.
    /// </summary>
    public string GetText(string key)
    {
        if (debug_ShowKeys)
        {
            return key;
        }
        if (interfaceTexts == null)
        {
            return "Missing Translation : please select a LocalizedStringsCollectionScriptableObject for LocalizationManager";
        }
        if (interfaceTexts.ContainsLocale(CurrentTextLocale))
        {
            if (interfaceTexts.ContainsString(CurrentTextLocale, key))
            {
                string translation = interfaceTexts.GetLocalizedString(CurrentTextLocale, key);
                if (translation == string.Empty)
                {
                    // Translation exists but is empty.
                    Debug.LogError("Missing Translation : key " + key + " is empty");
                    // The red key marker is used when debug mode is on, when the locale is already
                    // En, or when English has no entry to fall back on.
                    if (DebugModeManager.Instance.enabled || (CurrentTextLocale == "En") || !interfaceTexts.ContainsString("En", key))
                    {
                        return "<color=red>$" + key + "</color>";
                    }
                    else
                    {
                        return interfaceTexts.GetLocalizedString("En", key);
                    }
                }
                else
                {
                    return interfaceTexts.GetLocalizedString(CurrentTextLocale, key);
                }


            }
            else
            {
                Debug.LogError("Missing Translation : key " + key + " not found");
                return "Missing Translation : key " + key + " not found";
            }
        }
        else
        {
            Debug.LogError("Missing Translation : locale " + CurrentTextLocale + " not found");
            return "Missing Translation : locale " + CurrentTextLocale + " not found";
        }
    }
    public void SwitchTextLanguage(string locale)
    {
        CurrentTextLocale = locale;
        PlayerPrefs.SetString("CurrentTextLocale", CurrentTextLocale);
        PlayerPrefs.Save();
        UAP_AccessibilityManager.SetLanguage(LocaleToLanguage(CurrentTextLocale));

        // Text components registered with this manager redraw at once, once destroyed ones are
        // dropped; others only pick up the new locale the next time they fetch text.
        registeredTextComponents.RemoveAll(t => t == null);
        foreach (InterfaceText t in registeredTextComponents)
        {
            t.RefreshText();
        }
    }

    /// <summary>
    /// Only stores the choice; no component is notified here.
    /// </summary>
    public void SwitchAudioLanguage(string locale)
    {
        CurrentAudioLocale = locale;
        PlayerPrefs.SetString("CurrentAudioLocale", CurrentAudioLocale);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// There is no duplicate check, so a component registered twice is refreshed twice on each
    /// switch.
    /// </summary>
    public void RegisterTextComponent(InterfaceText t)
    {
        registeredTextComponents.Add(t);
    }

    /// <summary>
    /// Each code here is also handled by LocaleToLanguage.
    /// </summary>
    public static string[] supportedLanguages = { "En", "Fr", "It", "De",  "Es" };

    static LocalizationManager instance;
    public static LocalizationManager Instance { get { return instance; } }
    public string CurrentTextLocale;
    public string CurrentAudioLocale;
    /// <summary>
    /// Destroyed components are pruned only on the next SwitchTextLanguage.
    /// </summary>
    private List<InterfaceText> registeredTextComponents = new List<InterfaceText>();
    public bool closedCaptions = false;
}
