/*
 * Editor asset storing strings by locale, then by key, in nested dictionaries serialized through
 * Odin. Init replaces the outer dictionary with an empty one.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New LocalizedStringsCollection", menuName = "Radio/Localized Strings Collection", order = 1)]
public class LocalizedStringsCollectionScriptableObject : SerializedScriptableObject
{
    public Dictionary<string, Dictionary<string, string>> dict;

    public void Init()
    {
        dict = new System.Collections.Generic.Dictionary<string, Dictionary<string, string>>();
    }

    public bool ContainsLocale(string locale)
    {
        return dict.ContainsKey(locale);
    }

    public bool ContainsString(string locale, string stringKey)
    {
        // Throws KeyNotFoundException for an unknown locale, so call ContainsLocale first;
        // GetLocalizedString also throws for an unknown key.
        return dict[locale].ContainsKey(stringKey);
    }

    public string GetLocalizedString(string locale, string stringKey)
    {
        return dict[locale][stringKey];
    }

    /// <summary>
    /// Creates the locale's inner dictionary when it is missing, and overwrites any existing value
    /// for the key.
    /// </summary>
    public void SetString(string locale, string stringKey, string stringValue)
    {
        if(!ContainsLocale(locale))
        {
            dict[locale] = new Dictionary<string, string>();
        }
        dict[locale][stringKey] = stringValue;
    }
}
