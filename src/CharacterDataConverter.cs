/*
 * Builds a CharacterData from a JSON object by giving each supported language a name entry. A
 * language's own non-empty name comes first, then the non-empty English name, then an empty
 * string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

public class CharacterDataConverter : JsonCreationConverter<CharacterData>
{
    protected override CharacterData Create(Type objectType, JObject jObject)
    {
        CharacterData characterData = new CharacterData();
        LocalizedField name = new LocalizedField();
        foreach(string language in LocalizationManager.supportedLanguages)
        {
            // For a language code L, a non-empty "name"+L is used first. If it is missing or
            // empty, a non-empty "nameEn" is used; otherwise the entry is empty, so every
            // supported language still gets a key.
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
        characterData.name = name;
        return characterData;
    }

    private bool FieldExists(string fieldName, JObject jObject)
    {
        return jObject[fieldName] != null;
    }
}
