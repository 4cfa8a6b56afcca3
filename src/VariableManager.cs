/*
 * Stores string variables in a dictionary whose keys and values are normalised by removing spaces
 * and upper-casing, so "my var" and "MYVAR" name the same entry. Set saves progress through
 * SaveManager after each write; the dictionary starts empty in Start.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class VariableManager : SerializedMonoBehaviour {
    private static VariableManager instance;

    [TitleAttribute("Variables")]
    [InfoBox("The keys and values use a unified format: no spaces, all caps")]
    [DisableInEditorMode]
    public Dictionary<string, string> variables;

    public static VariableManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake() {
        instance = this;
    }

    public void Start() {
        variables = new Dictionary<string, string>();
    }

    string unifyStringFormat(string original) {
        // ToUpper follows the current culture.
        return original.Replace(" ", string.Empty).ToUpper();
    }

    public bool Eval(string key, string testValue) {
        key = unifyStringFormat(key);
        testValue = unifyStringFormat(testValue);

        // Both sides are normalised, so "yes" matches a stored "YES"; returns false when the key
        // is unset.
        return variables.TryGetValue(key, out string value) && value == testValue;
    }

    public bool IsSet(string key) {
        return variables.ContainsKey(unifyStringFormat(key));
    }

    public void Set(string key, string value) {
        key = unifyStringFormat(key);
        value = unifyStringFormat(value);

        variables[key] = value;

        SaveManager.Instance.SaveProgress();
    }
}
