/*
 * Station record read from JSON, whose three colors map to CSS-style keys and whose name is filled
 * by StationDataConverter.
 */
using Newtonsoft.Json;

[System.Serializable]
[JsonConverter(typeof(StationDataConverter))]
public class StationData
{
    public string id;
    [JsonProperty("--program-color-dark")] public string colorDark;
    [JsonProperty("--program-color-base")] public string colorBase;
    [JsonProperty("--program-color-light")] public string colorLight;
    [JsonIgnore] public LocalizedField name;
}
