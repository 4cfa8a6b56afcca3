using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers for building scenes in code, as the engine's scene files would: objects,
/// components, text labels, buttons with their click calls, and blank objects for every object
/// field a scene leaves to its author.
/// </summary>
public static class SceneKit
{
    public static GameObject Object(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Object(name, parent, active).AddComponent<T>();
    }

    public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        TextMeshProUGUI t = Add<TextMeshProUGUI>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>A label whose text comes from the interface texts, as InterfaceText does.</summary>
    public static TextMeshProUGUI Label(string name, Transform parent, string key)
    {
        TextMeshProUGUI t = Text(name, parent);
        InterfaceText it = t.gameObject.AddComponent<InterfaceText>();
        it.key = key;
        it.refreshOnLanguageSelect = true;
        t.gameObject.AddComponent<AccessibleTMProLabel>();
        return t;
    }

    /// <summary>A button with a text child labelled from the interface texts; the click runs onClick.</summary>
    public static Button Button(string name, Transform parent, string key, Action onClick = null)
    {
        GameObject go = Object(name, parent);
        Button b = go.AddComponent<Button>();
        Label("Text", go.transform, key);
        go.AddComponent<AccessibleTMProButton>();
        if (onClick != null) b.onClick.AddListener(() => onClick());
        return b;
    }

    public static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, Math.Max(1, (int)Math.Round(seconds * 1000)), 1, 1000, false);
    }

    public static Sprite Sprite(string name) { return new Sprite { name = name }; }

    /// <summary>
    /// Gives every still-empty object field of the component a blank object of its type: a child
    /// object (with the component when the field is one), a blank sprite, texture or clip, or a new
    /// scriptable object. Components made this way are filled the same way.
    /// </summary>
    public static T Fill<T>(T component, int depth = 2) where T : Component
    {
        foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            Type t = f.FieldType;
            if (!typeof(UnityEngine.Object).IsAssignableFrom(t) || f.GetValue(component) as UnityEngine.Object) continue;
            UnityEngine.Object blank = null;
            if (t == typeof(GameObject)) blank = Object(f.Name, component.transform);
            else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
            {
                Component c = Object(f.Name, component.transform).AddComponent(t);
                if (depth > 0) Fill(c, depth - 1);
                blank = c;
            }
            else if (t == typeof(Transform) || t == typeof(RectTransform)) blank = Object(f.Name, component.transform).transform;
            else if (typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract) blank = ScriptableObject.CreateInstance(t);
            else if (t == typeof(Sprite)) blank = Sprite(f.Name);
            else if (t == typeof(Texture) || t == typeof(Texture2D)) blank = new Texture2D { name = f.Name };
            else if (t == typeof(Material)) blank = new Material { name = f.Name };
            else if (t == typeof(AudioClip)) blank = Clip(f.Name, 1f);
            if (blank != null) f.SetValue(component, blank);
        }
        return component;
    }
}
