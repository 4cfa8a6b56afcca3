/*
 * Builds a StationData from a JSON object by giving each supported language a name entry. A
 * language's own non-empty name comes first, then the non-empty English name, then an empty
 * string, so no language is left without a key.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

public class StationDataConverter : JsonCreationConverter<StationData>
{
    protected override StationData Create(Type objectType, JObject jObject)
    {
        StationData stationData = new StationData();
        LocalizedField name = new LocalizedField();
        foreach(string language in LocalizationManager.supportedLanguages)
        {
            // For a language code L, a non-empty "name"+L wins. If it is missing or empty, a
            // non-empty "nameEn" is used, and an empty string otherwise.
            if(jObject.TryGetValue("name" + language, out JToken languageJToken) && (string)languageJToken != string.Empty)
            {
                name.AddText(language, (string)languageJToken);
            }
            else if (jObject.TryGetValue("nameEn", out languageJToken) && (string)languageJToken != string.Empty)
            {
                name.AddText(language, (string)languageJToken);
            }
            else
            {
                name.AddText(language, string.Empty);
            }
        }
        stationData.name = name;
        return stationData;
    }

    private bool FieldExists(string fieldName, JObject jObject)
    {
        return jObject[fieldName] != null;
    }
}
