/*
 * Session drives the program from start to end. Boot registers the menu scene and each chapter
 * scene, loads scene 0 and runs one frame. Execute then turns each typed line into key, pointer,
 * click or reflective method input, and advances frames through Step. Every Step runs one engine
 * frame, then Watch logs newly opened screens and a changed dialogue bubble, and Ended becomes
 * true once the engine reports a quit request. WaitFor briefly wraps Engine.Output to notice a
 * printed text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start's part of the engine: registers the scenes, loads scene 0, runs the player loop at a
/// fixed step, turns typed lines into input, and prints what a player sees and hears.
/// </summary>
public class Session
{
    public readonly bool Demo;
    public readonly GameData Data;
    public bool Ended { get; private set; }

    /// <summary>
    /// Screens seen open at the last check; a screen is reported again only after it closes and
    /// reopens.
    /// </summary>
    readonly HashSet<GameObject> openScreens = new HashSet<GameObject>();
    /// <summary>Screens that opened this frame, printed with their texts the next frame.</summary>
    readonly List<(string name, GameObject view)> opening = new List<(string, GameObject)>();
    /// <summary>
    /// Starts empty, so nothing is logged until a bubble has text.
    /// </summary>
    string lastBubble = string.Empty;

    public Session(bool demo = false)
    {
        Demo = demo;
        Data = new GameData();
    }

    public void Boot()
    {
        Engine.Reset();
        Rewired.ReInput.Configure(Data.InputConfiguration);
        // Strips "(Clone)" so an instantiated source logs under its plain name, e.g.
        // "Voice(Clone)" logs as [Voice].
        Engine.AudioStarted += (source, clip) => Engine.Log("[" + source.gameObject.name.Replace("(Clone)", "") + "] " + clip.name);
        Engine.RegisterScene(Demo ? "PAX_DemoMenuScene" : "MenuScene", () => MenuScene.Build(Data, Demo));
        foreach (string scene in Data.ChapterScenes())
        {
            string name = scene;
            Engine.RegisterScene(name, () => Data.BuildChapter(name));
        }
        // The Step that follows runs the first frame, so Watch can note the screens the scene
        // opens.
        Engine.LoadSceneNow(Engine.SceneName(0), false);
        Step();
    }

    public void Step()
    {
        Engine.Step();
        Watch();
        // Ended is set only after Watch, so the last frame's screens and bubble are still printed.
        if (Engine.QuitRequested) Ended = true;
    }

    public void Wait(float seconds)
    {
        // Rounds to whole frames with Math.Round's round-to-even: at a 0.02 s step, 0.05 s gives
        // 2.5, which runs 2 frames, and 0.01 s runs none.
        int frames = (int)Math.Round(seconds / Engine.FrameStep);
        for (int i = 0; i < frames && !Ended; i++) Step();
    }

    /// <summary>Runs frames until a line containing the text is printed (two minutes at most).</summary>
    public void WaitFor(string text)
    {
        bool seen = false;
        Action<string> output = Engine.Output;
        // Lines still reach the previous output while each one is checked; the finally restores it
        // even if a frame throws.
        Engine.Output = line => { output(line); seen |= line.Contains(text); };
        try
        {
            // 120 / FrameStep frames make two minutes of game time, e.g. 6000 frames at a 0.02 s
            // step.
            for (int i = 0; i < 120 / Engine.FrameStep && !seen && !Ended; i++) Step();
        }
        finally { Engine.Output = output; }
        if (!seen) Engine.Log("[host] still waiting for '" + text + "'");
    }

    /// <summary>Prints the screens that opened and the bubble, when they change.</summary>
    void Watch()
    {
        // The `s.view` check drops screens destroyed since they opened; empty texts are left out,
        // so a screen with no text logs its name alone.
        foreach (var (name, view) in opening.Where(s => s.view))
        {
            string texts = string.Join(" | ", view.GetComponentsInChildren<TMP_Text>().Select(t => Plain(t.text)).Where(t => t != string.Empty));
            Engine.Log("[screen] " + name + (texts == string.Empty ? string.Empty : ": " + texts));
        }
        opening.Clear();
        foreach (var (name, view) in MenuScene.Screens)
        {
            // A destroyed or inactive view counts as closed.
            bool open = view && view.activeInHierarchy;
            // HashSet.Add is false for a screen already open, so only new openings are queued.
            if (open && openScreens.Add(view)) opening.Add((name, view));
            if (!open) openScreens.Remove(view);
        }
        string bubble = string.Empty;
        DisplayManager display = DisplayManager.Instance;
        if (display && display.landscapeLayouts != null)
        {
            // Only the first active landscape layout is read; with none, or with empty content,
            // the bubble stays empty.
            InGameLayout layout = display.landscapeLayouts.FirstOrDefault(l => l && l.gameObject.activeInHierarchy);
            if (layout != null && layout.contentText.text != string.Empty)
                bubble = Plain(layout.stationText.text + " " + layout.frequencyText.text).Trim() + " | " + Plain(layout.characterText.text) + ": " + Plain(layout.contentText.text);
        }
        // An empty bubble is not logged but is still stored, so the same text shown again after a
        // gap is logged again.
        if (bubble != lastBubble && bubble != string.Empty) Engine.Log("[bubble] " + bubble);
        lastBubble = bubble;
    }

    /// <summary>
    /// Removes rich-text tags and turns newlines into spaces: "&lt;b&gt;Hi&lt;/b&gt;\nthere"
    /// becomes "Hi there".
    /// </summary>
    static string Plain(string rich) { return Regex.Replace(rich ?? string.Empty, "<[^>]*>", string.Empty).Replace('\n', ' '); }

    // ---- typed input -------------------------------------------------------------------------

    public void Execute(string line)
    {
        line = line.Trim();
        // Returning on blank lines also guarantees words[0] exists below.
        if (line == string.Empty || line.StartsWith("#")) return;
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Everything after the first word, inner spaces kept, so object names with spaces can be
        // found.
        string rest = line.Substring(words[0].Length).Trim();
        try
        {
            switch (words[0])
            {
                // Ended is set directly instead of waiting for Step's quit check.
                case "quit": Application.Quit(); Ended = true; return;
                case "wait": Wait(Number(words[1])); return;
                case "waitfor": WaitFor(rest); return;
                case "hold": Hold(Keys(words[1]).First(), Number(words[2])); return;
                case "press": Input.SetPointer(new Vector3(Number(words[1]), Number(words[2])), true); Step(); return;
                case "move": Input.SetPointer(new Vector3(Number(words[1]), Number(words[2])), true); Step(); return;
                case "release": Input.SetPointer(new Vector3(Number(words[1]), Number(words[2])), false); Step(); return;
                case "touch": Input.SetTouchCount((int)Number(words[1])); Step(); return;
                // One frame with the pointer down, then the click goes straight to the named
                // object, and one more frame lets its effects run.
                case "click": Input.SetPointer(Input.mousePosition, true); Step(); Input.SetPointer(Input.mousePosition, false); Click(Find(rest)); Step(); return;
                case "select": EventSystem.current.SetSelectedGameObject(Find(rest)); Step(); return;
                case "type": Type(rest); return;
            }
            // A first word with a dot is read as Type.Method followed by its arguments.
            if (words[0].Contains('.')) { Call(words[0], words.Skip(1).ToArray()); Step(); return; }
            // Any other word is a key name or an action; only the first key bound to it is
            // pressed.
            Press(Keys(words[0]).First());
        }
        catch (Exception e) when (!(e is TargetInvocationException))
        {
            Engine.Log("[host] cannot do '" + line + "': " + e.Message);
        }
        catch (TargetInvocationException e)
        {
            Engine.ReportException(e.InnerException);
            Step();
        }
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same under any system locale.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>A key by its name, else the keys an action is bound to.</summary>
    static IEnumerable<KeyCode> Keys(string name)
    {
        if (Enum.TryParse(name, out KeyCode key)) return new[] { key };
        KeyCode[] bound = Rewired.ReInput.mapping.KeysFor(name).ToArray();
        if (bound.Length == 0) throw new ArgumentException("no key or action named " + name);
        return bound;
    }

    public void Press(KeyCode key)
    {
        // The key is down for one frame and up for the next, so both its press and its release are
        // seen.
        Input.SetKey(key, true);
        Step();
        Input.SetKey(key, false);
        Step();
    }

    public void Hold(KeyCode key, float seconds)
    {
        Input.SetKey(key, true);
        Wait(seconds);
        Input.SetKey(key, false);
        Step();
    }

    /// <summary>Types the text into the open input field, its letter and digit keys pressed for a frame.</summary>
    void Type(string text)
    {
        // The field's text is set whole; the key presses only mimic typing. For "ab 1!", A, B and
        // Alpha1 go down together for one frame.
        Engine.FindAll<TMP_InputField>().First(f => f.gameObject.activeInHierarchy).text = text;
        KeyCode[] keys = text.Where(c => c < 128 && char.IsLetterOrDigit(c))
            .Select(c => Enum.Parse<KeyCode>(char.IsDigit(c) ? "Alpha" + c : char.ToUpperInvariant(c).ToString())).ToArray();
        foreach (KeyCode key in keys) Input.SetKey(key, true);
        Step();
        foreach (KeyCode key in keys) Input.SetKey(key, false);
        Step();
    }

    static GameObject Find(string name)
    {
        var all = Engine.AllObjects().Where(g => g.name == name).ToList();
        // An active object with the name wins; otherwise an inactive one is used.
        return all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault() ?? throw new ArgumentException("nothing named " + name);
    }

    static void Click(GameObject target)
    {
        var data = new PointerEventData(EventSystem.current);
        // A Toggle takes the click first; otherwise the object must have a Button.
        if (target.GetComponent<Toggle>() is Toggle toggle) toggle.OnPointerClick(data);
        else target.GetComponent<Button>().OnPointerClick(data);
    }

    /// <summary>Does what a button's persistent call does: Type.Method with typed arguments.</summary>
    static void Call(string call, string[] args)
    {
        // The split is at the last dot: "UnityEngine.Application.Quit" gives the type
        // "UnityEngine.Application" and the method "Quit".
        string typeName = call.Substring(0, call.LastIndexOf('.'));
        string methodName = call.Substring(call.LastIndexOf('.') + 1);
        // Searches the game's assembly and then the engine's, by simple or full name.
        Type type = typeof(ChapterConfig).Assembly.GetTypes().Concat(typeof(GameObject).Assembly.GetTypes())
            .FirstOrDefault(t => t.Name == typeName || t.FullName == typeName) ?? throw new ArgumentException("no type " + typeName);
        // Takes the first public method with that name that can take this many arguments: at least
        // its required parameters, at most all of them.
        MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length)
            ?? throw new ArgumentException("no method " + call + " taking " + args.Length + " arguments");
        object target = null;
        if (!method.IsStatic)
        {
            // An instance method runs on an active, enabled component of the type, else on any one
            // found.
            var instances = Engine.FindAll<Component>().Where(c => type.IsInstanceOfType(c)).ToList();
            target = instances.FirstOrDefault(c => c is Behaviour b ? b.isActiveAndEnabled : c.gameObject.activeInHierarchy)
                ?? instances.FirstOrDefault() ?? throw new ArgumentException("no " + typeName + " in the scene");
        }
        ParameterInfo[] parameters = method.GetParameters();
        // Parameters past the typed arguments take their default values.
        object[] values = parameters.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        method.Invoke(target, values);
    }

    static object Convert(string value, Type type)
    {
        if (type == typeof(string)) return value;
        // Enums are parsed by their member names; other types go through ChangeType with invariant
        // culture.
        if (type.IsEnum) return Enum.Parse(type, value);
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }
}
