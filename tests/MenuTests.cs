/*
 * Boots the game to its main menu and checks the menu's jobs: the buttons the saves unlock, the
 * new-game path with the screen reader warning, chapter select, the credits scroll, the hidden
 * debug toggle and quitting. Later Play sessions reuse an earlier session's save folder to see
 * what it stored. The quit test instead runs the game as a separate process that reads its
 * commands from standard input.
 */
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The main menu's jobs, played through the start's menu scene.</summary>
public class MenuTests
{
    [Fact]
    public void StartShowsTheMenuButtonsTheSavesAllow()
    {
        // A fresh save folder gives the short first-start menu.
        var first = new Play().Type("wait 5");
        first.AssertPrinted("[logo] audioLogo", "[screen] audiologo", "[screen] main: New game | Settings | Start custom chapter | Quit");

        // An ending, a chapter checkpoint and progress are saved. A new session over the same
        // folder then also shows Continue, Chapter select and Credits.
        SaveManager.Instance.SaveEnding("stay");
        ES3.Save("checkpoint_Chapter1Scene", new Save { chapter = "Chapter1Scene" });
        ES3.Save("progress", new ProgressSave { chapter = "Chapter1Scene" });
        new Play(savePath: first.SavePath).Type("wait 5")
            .AssertPrinted("[screen] main: New game | Continue | Chapter select | Settings | Credits | Start custom chapter | Quit");
    }

    [Fact]
    public void NewGameWarnsOnceWithTheReaderOnThenGoesThroughTheDisclaimers()
    {
        var first = new Play();
        // Setting this preference to 0 and saving it before the second session starts makes that
        // session speak, which brings up the warning.
        PlayerPrefs.SetInt("UAP_Explicit_Disable", 0);
        PlayerPrefs.Save();
        var play = new Play(savePath: first.SavePath).Type("wait 5", "Return", "wait 1");
        play.AssertPrinted("[speech] New game", "[screen] screenreaderwarning", "[speech] With the screen reader on", "[speech] OK");
        // The first Return reaches only the warning; the disclaimer comes after the next Return.
        Assert.False(play.Printed("[screen] disclaimer"));
        // Five more Returns step through the warning, the disclaimer and both content-warning
        // screens into the tutorial.
        play.Type("Return", "wait 1", "Return", "wait 1", "Return", "wait 1", "Return", "wait 1", "Return", "wait 1");
        play.AssertPrinted("[screen] disclaimer", "[speech] This game is played by ear.", "[screen] contentwarning:", "[speech] Content warning:",
            "[screen] contentwarningmore", "[speech] You can change", "[screen] game");
        Assert.Equal("TutorialScene", ChapterManager.Instance.currentChapter);
    }

    [Fact]
    public void ChapterSelectListsTheChaptersInOrderOnEveryVisit()
    {
        // Chapter select is opened twice, with a cancel in between, to check that a repeat visit
        // still lists each chapter once and in order.
        var play = new Play().Type("wait 5", "MenuStateMachine.Goto chapterselect", "UICancel", "MenuStateMachine.Goto chapterselect", "wait 1");
        Transform list = GameObject.Find("ChapterSelectDesktop").transform.GetChild(0);
        var events = UnityEngine.EventSystems.EventSystem.current;
        // Opening chapter select selects the first entry, and DownArrow moves to the second.
        Assert.Same(list.GetChild(0).gameObject, events.currentSelectedGameObject);
        play.Type("DownArrow", "wait 1");
        Assert.Same(list.GetChild(1).gameObject, events.currentSelectedGameObject);
        string[] titles = list.Cast<Transform>().Select(t => t.GetComponent<ChapterSelectButton>().title.text).ToArray();
        Assert.Equal(new[] { "Tutorial", "Chapter 1", "Chapter 2", "Chapter 3", "Chapter 4", "Chapter 4a", "Chapter 5" }, titles);
        var tutorial = list.GetChild(0).GetComponent<UnityEngine.UI.Button>();
        Assert.Same(list.GetChild(1).GetComponent<UnityEngine.UI.Button>(), tutorial.navigation.selectOnDown);
        // With a fresh save only the tutorial is enabled; Chapter 1 is listed but not
        // interactable.
        Assert.True(tutorial.interactable);
        Assert.False(list.GetChild(1).GetComponent<UnityEngine.UI.Button>().interactable);
    }

    [Fact]
    public void CreditsScrollPauseForTheReaderAndReturnToMain()
    {
        var play = new Play().Type("wait 5", "MenuStateMachine.Goto credits", "wait 2");
        var scroll = Object.FindObjectOfType<UnityEngine.UI.ScrollRect>();
        // After 2 seconds the credits have scrolled partway, so they are at neither end.
        Assert.InRange(scroll.verticalNormalizedPosition, 0.01f, 0.99f);
        play.Type("DownArrow", "wait 1");
        // DownArrow stops the automatic scroll. The position holds through the next half second
        // and is moving down again within 3 seconds, as the normalized position shrinks.
        float paused = scroll.verticalNormalizedPosition;
        play.Type("wait 0.5");
        Assert.Equal(paused, scroll.verticalNormalizedPosition);
        play.Type("wait 3");
        Assert.True(scroll.verticalNormalizedPosition < paused);
        play.Type("UICancel", "wait 1").AssertPrinted("[screen] credits", "[screen] main");
    }

    [Fact]
    public void TenTapsToggleDebugMode()
    {
        var play = new Play().Type("wait 5");
        // Nine taps leave debug mode off; the tenth switches it on and shows the hidden menu
        // buttons.
        for (int i = 0; i < 9; i++) play.Type("click DebugTapTarget");
        Assert.False(DebugModeManager.Instance.enabled);
        play.Type("click DebugTapTarget", "wait 1");
        Assert.True(DebugModeManager.Instance.enabled);
        Assert.NotNull(GameObject.Find("ChapterSelectButton"));
        Assert.NotNull(GameObject.Find("CreditsButton"));
        // In debug mode the pause screen also prints the current sequence and station.
        play.Type("ChapterManager.StartTutorial", "wait 3", "Pause", "wait 1").AssertPrinted("[screen] pause: Sequence 42379000 Station tuto1 | Resume");
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        var start = new ProcessStartInfo("dotnet", "\"" + typeof(Session).Assembly.Location + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true };
        // The GAME_DATA_PATH variable gives the process a new save folder of its own.
        start.Environment["GAME_DATA_PATH"] = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
        using Process game = Process.Start(start);
        game.StandardInput.WriteLine("wait 5");
        game.StandardInput.WriteLine("MainMenu.QuitGame");
        game.StandardInput.Flush();
        // The process must exit within 30 seconds of the quit command, after printing the main
        // menu.
        Assert.True(game.WaitForExit(30000));
        Assert.Contains("[screen] main", game.StandardOutput.ReadToEnd());
    }
}
