/*
 * Reads the game's JSON data from a data folder beside the running assembly and turns it into
 * runtime objects. Interface texts become a localized-strings collection, station and character
 * records become scriptable objects stored by id in a StaticDataManager, and each chapter scene
 * becomes a GameObject carrying its ChapterConfig. BuildChapter resolves station-typed config
 * fields through StaticDataManager.Instance, so the stations must already be filled when a chapter
 * that names one is built. Every read goes straight to disk and nothing is cached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The game's data in data/: stations and characters read through the game's own StationData and
/// CharacterData converters, the interface texts, the input configuration and the chapter scenes
/// (each a *.scene.json with its ChapterConfig settings and its documents *.Locale.json).
/// </summary>
public class GameData
{
    /// <summary>
    /// All file names read below are relative to this folder, which follows where the running
    /// assembly sits rather than the working directory.
    /// </summary>
    public readonly string Dir = Path.Combine(AppContext.BaseDirectory, "data");

    string Read(string file) { return File.ReadAllText(Path.Combine(Dir, file)); }

    public string InputConfiguration { get { return Read("input.json"); } }

    public LocalizedStringsCollectionScriptableObject InterfaceTexts()
    {
        var texts = ScriptableObject.CreateInstance<LocalizedStringsCollectionScriptableObject>();
        texts.Init();
        // The file maps locale to key to text. For {"En":{"menu-back":"Back"}} the loop calls
        // SetString("En", "menu-back", "Back"), and a key present in only one locale is set only
        // for that locale.
        var all = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(Read("interface-texts.json"));
        foreach (var locale in all)
            foreach (var entry in locale.Value) texts.SetString(locale.Key, entry.Key, entry.Value);
        return texts;
    }

    static Color ParseColor(string html)
    {
        // When TryParseHtmlString returns false, c keeps the default Color, with all four
        // components zero.
        ColorUtility.TryParseHtmlString(html, out Color c);
        return c;
    }

    public void FillStaticData(StaticDataManager manager)
    {
        foreach (StationData s in JsonConvert.DeserializeObject<StationData[]>(Read("stations.json")))
        {
            var so = ScriptableObject.CreateInstance<StationScriptableObject>();
            so.id = s.id;
            so.name = s.name;
            so.colorDark = ParseColor(s.colorDark);
            so.colorBase = ParseColor(s.colorBase);
            so.colorLight = ParseColor(s.colorLight);
            // Entries are stored by id, so a later record with the same id replaces an earlier
            // one; stations carry three colours, characters below only two.
            manager.stations[s.id] = so;
        }
        foreach (CharacterData c in JsonConvert.DeserializeObject<CharacterData[]>(Read("characters.json")))
        {
            var so = ScriptableObject.CreateInstance<CharacterScriptableObject>();
            so.id = c.id;
            so.name = c.name;
            so.colorDark = ParseColor(c.colorDark);
            so.colorLight = ParseColor(c.colorLight);
            manager.characters[c.id] = so;
        }
    }

    /// <summary>Scene names of the chapter scenes in data/chapters, in file order.</summary>
    public IEnumerable<string> ChapterScenes()
    {
        // The order is ordinal on the name without its suffix, so chapter10 sorts before chapter2
        // because '1' precedes '2'.
        return Directory.GetFiles(Path.Combine(Dir, "chapters"), "*.scene.json").Select(f => Path.GetFileName(f).Replace(".scene.json", "")).OrderBy(n => n, StringComparer.Ordinal);
    }

    /// <summary>Builds a chapter scene: its ChapterConfig with documents, voice banks, beds and triggers.</summary>
    public void BuildChapter(string scene)
    {
        JObject settings = JObject.Parse(Read(Path.Combine("chapters", scene + ".scene.json")));
        // The config component type is named in the settings and looked up in ChapterConfig's
        // assembly, so a scene can use a ChapterConfig subclass; the reflective field writes
        // further down use this type.
        Type configType = typeof(ChapterConfig).Assembly.GetType((string)settings["config"]);
        var config = (ChapterConfig)new GameObject(scene).AddComponent(configType);

        var documents = new List<ChapterConfig.Document>();
        var banks = new List<ChapterConfig.VoiceBank>();
        // Each remaining file is one language's document. The scene's own settings file matches
        // the pattern too and is dropped here.
        foreach (string file in Directory.GetFiles(Path.Combine(Dir, "chapters"), scene + ".*.json").Where(f => !f.EndsWith(".scene.json")).OrderBy(f => f, StringComparer.Ordinal))
        {
            // For scene chapter1 and file chapter1.Fr.json, the name without extension is
            // chapter1.Fr, and skipping the scene name and its dot leaves Fr.
            string language = Path.GetFileNameWithoutExtension(file).Substring(scene.Length + 1);
            string text = File.ReadAllText(file);
            documents.Add(new ChapterConfig.Document { language = language, file = new TextAsset(text) { name = scene + "." + language } });
            var bank = ScriptableObject.CreateInstance<VoiceBankScriptableObject>();
            foreach (JObject sequence in JArray.Parse(text))
            {
                // Clip keys are the sequence file names with .opus or .ogg removed, so line01.opus
                // becomes line01; each sequence needs both filename and duration.
                string clip = ((string)sequence["filename"]).Replace(".opus", string.Empty).Replace(".ogg", string.Empty);
                bank.assetsDictionary[clip] = Clip(clip, (float)sequence["duration"]);
            }
            // Extra clips from the settings go into every language's bank after the sequences, so
            // an extra with a sequence's key replaces that entry.
            foreach (JProperty extra in ((JObject)settings["clips"] ?? new JObject()).Properties())
                bank.assetsDictionary[extra.Name] = Clip(extra.Name, (float)extra.Value);
            banks.Add(new ChapterConfig.VoiceBank { language = language, voiceBankSO = bank });
        }
        // English comes first, as the scene's arrays list it.
        config.documents = documents.OrderBy(d => d.language == "En" ? 0 : 1).ToArray();
        // OrderBy is stable, so after En the other languages keep their ordinal file order.
        config.voiceBanks = banks.OrderBy(b => b.language == "En" ? 0 : 1).ToArray();
        config.bedAssets = ((JObject)settings["beds"] ?? new JObject()).Properties().Select(p => Clip(p.Name, (float)p.Value)).ToArray();
        config.nextChapterName = (string)settings["next"] ?? string.Empty;
        config.titleLocalizationKey = (string)settings["title"];
        config.descriptionLocalizationKey = (string)settings["description"];
        // A missing key yields null through ?. and falls back to an empty array, just as a missing
        // next falls back to an empty string above.
        config.bedTriggers = settings["bedTriggers"]?.ToObject<ChapterConfig.BedTrigger[]>() ?? new ChapterConfig.BedTrigger[0];
        config.hintTriggers = settings["hintTriggers"]?.ToObject<HintTrigger[]>() ?? new HintTrigger[0];
        foreach (JProperty field in ((JObject)settings["fields"] ?? new JObject()).Properties())
        {
            var f = configType.GetField(field.Name);
            // A field of station type takes a station id from the JSON and is resolved through
            // StaticDataManager.Instance.stations. Any other field type is converted from the JSON
            // value by ToObject.
            object value = f.FieldType == typeof(StationScriptableObject)
                ? StaticDataManager.Instance.stations[(string)field.Value]
                : field.Value.ToObject(f.FieldType);
            f.SetValue(config, value);
        }
        Fill(config);
        config.transitionCanvasGroup.gameObject.SetActive(false);
    }
}
