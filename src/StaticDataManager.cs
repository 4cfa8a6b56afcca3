/*
 * Exposes station and character scriptable objects in string-keyed dictionaries, serialized
 * through Odin's SerializedMonoBehaviour, and reachable through a singleton set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class StaticDataManager : SerializedMonoBehaviour {
    private static StaticDataManager instance;
    public static StaticDataManager Instance
    {
        get
        {
            return instance;
        }
    }

    [TitleAttribute("Scriptable Objects")]
    public Dictionary<string, StationScriptableObject> stations = new Dictionary<string, StationScriptableObject>();
    public Dictionary<string, CharacterScriptableObject> characters = new Dictionary<string, CharacterScriptableObject>();

    // components
    void Awake() {
        instance = this;
    }

    // lifecycle
    void Start() {
    }
}
