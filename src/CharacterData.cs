/*
 * Character record read from JSON, whose colors map to CSS-style keys and whose name is filled by
 * CharacterDataConverter.
 */
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
[JsonConverter(typeof(CharacterDataConverter))]
public class CharacterData
{
    public string id;
    [JsonProperty("--character-color-dark")] public string colorDark;
    [JsonProperty("--character-color-light")] public string colorLight;
    [JsonIgnore] public LocalizedField name;
}
