using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game started as the start does, in its own save folder, with every printed line kept.
/// </summary>
public class Play
{
    public readonly List<string> Lines = new List<string>();
    public readonly Session Session;
    public readonly string SavePath;

    public Play(bool demo = false, string savePath = null)
    {
        SavePath = savePath ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = SavePath;
        Engine.Output = Lines.Add;
        Session = new Session(demo);
        Session.Boot();
    }

    /// <summary>Runs typed lines, one command each, as the start reads them.</summary>
    public Play Type(params string[] lines)
    {
        foreach (string line in lines) Session.Execute(line);
        return this;
    }

    public bool Printed(string text) { return Lines.Any(l => l.Contains(text)); }

    public Play AssertPrinted(params string[] texts)
    {
        foreach (string text in texts) Assert.True(Printed(text), "missing '" + text + "' in:\n" + string.Join("\n", Lines.TakeLast(60)));
        return this;
    }

    /// <summary>The start's typed lines from the audio logo to the tutorial.</summary>
    public static readonly string[] NewGame = { "wait 5", "MainMenu.NewGame", "MenuStateMachine.Goto contentwarning", "MenuStateMachine.Goto contentwarningmore", "ChapterManager.StartTutorial", "wait 1" };
}
