using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the game: `--demo` builds the demo menu instead of the main menu. Each line typed on
/// standard input is one command (see README.md); end of input ends the program.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var session = new Session(args.Contains("--demo"));
        session.Boot();
        string line;
        while (!session.Ended && (line = Console.ReadLine()) != null)
            session.Execute(line);
        PlayerPrefs.Save();
    }
}
