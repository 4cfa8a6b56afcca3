// Stand-in for Easy Save 3: keys saved as JSON in one file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Every key lives in SaveFile.es3 under Application.persistentDataPath. The file is read on each
/// call and rewritten on each Save and DeleteKey, so nothing is cached: another process, a restart,
/// or a test that moves persistentDataPath always sees what is on disk.
/// </summary>
public static class ES3
{
    public const string FileName = "SaveFile.es3";

    public static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, FileName); }
    }

    public static void Save<T>(string key, T value)
    {
        ES3Type type = ES3TypeMgr.Get(value == null ? typeof(T) : value.GetType());
        JObject file = ReadFile();
        file[key] = type.Write(value);
        WriteFile(file);
    }

    public static T Load<T>(string key)
    {
        if (!File.Exists(FilePath))
        {
            throw new FileNotFoundException("No save file at " + FilePath, FilePath);
        }
        JToken token;
        if (!ReadFile().TryGetValue(key, out token))
        {
            throw new KeyNotFoundException("No saved key " + key + " in " + FilePath);
        }
        return (T)ES3TypeMgr.Get(typeof(T)).Read<T>(token);
    }

    public static bool KeyExists(string key)
    {
        return ReadFile().ContainsKey(key);
    }

    public static void DeleteKey(string key)
    {
        JObject file = ReadFile();
        if (file.Remove(key))
        {
            WriteFile(file);
        }
    }

    static JObject ReadFile()
    {
        string path = FilePath;
        if (!File.Exists(path))
        {
            return new JObject();
        }
        string text = File.ReadAllText(path);
        return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
    }

    static void WriteFile(JObject file)
    {
        string path = FilePath;
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, file.ToString(Formatting.Indented));
    }
}

/// <summary>Lists the property names an ES3Type writes; informative only.</summary>
[System.AttributeUsage(System.AttributeTargets.Class)]
public class ES3PropertiesAttribute : System.Attribute
{
    public ES3PropertiesAttribute(string[] members)
    {
    }
}
