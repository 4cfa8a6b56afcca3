/*
 * Types player input into a Play session to check the screen reader and the gesture control
 * scheme. The first test holds the accessibility button to switch the reader on. It then walks the
 * menus and a chapter, checking what the reader speaks and that a magic tap pauses and resumes the
 * time loop. The second test selects the gestures scheme and checks each gesture's sound, and that
 * a disabled action plays the cancel sound instead.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The screen reader's controls and the gestures scheme, typed as a player would.</summary>
public class InputTests
{
    /// <summary>
    /// Two fingers down and then none, done twice, is the double two-finger tap typed as a magic
    /// tap.
    /// </summary>
    static readonly string[] MagicTap = { "touch 2", "touch 0", "touch 2", "touch 0" };

    [Fact]
    public void AccessibilityButtonHeldFiveSecondsTogglesTheReaderWhichReadsAndPauses()
    {
        // A 4-second hold is too short, so the reader stays off until the 5.1-second hold that
        // follows.
        var play = new Play().Type("wait 5", "hold AccessibilityModeChange 4", "wait 1");
        Assert.False(UAP_AccessibilityManager.IsEnabled());
        play.Type("hold AccessibilityModeChange 5.1");
        Assert.True(UAP_AccessibilityManager.IsEnabled());
        play.AssertPrinted("[speech] New game");
        play.Type("DownArrow", "wait 1", "MenuManager.ShowSettings", "MenuStateMachine.Goto audio", "wait 1").AssertPrinted("[speech] Settings", "[speech] Closed captions, Not Checked");
        play.Type("UpArrow", "wait 1").AssertPrinted("[speech] Effects volume");
        play.Type("UICancel", "UICancel", "wait 1", "MenuStateMachine.Goto credits", "wait 1").Type(MagicTap).Type("wait 1");
        play.AssertPrinted("[speech] A radio game. Thanks for listening.", "[speech] Back");
        // The magic tap on the credits activates Back, so the last printed line is the main menu
        // again.
        Assert.EndsWith("[screen] main: New game | Settings | Start custom chapter | Quit", play.Lines.Last());
        play.Type("ChapterManager.StartChapter Chapter2Scene", "wait 6").Type(MagicTap).Type("wait 1");
        play.AssertPrinted("[speech] Chapter 2: Messages between stations.");
        Assert.DoesNotContain(play.Lines, l => l.StartsWith("[error]"));
        // In a chapter a magic tap pauses the time loop, and the next one resumes it.
        Assert.True(TimeLoopManager.Instance.paused);
        play.Type(MagicTap).Type("wait 1");
        Assert.False(TimeLoopManager.Instance.paused);
    }

    [Fact]
    public void SwipesDoubleTapAndLongPressAct()
    {
        var play = new Play().Type("wait 5", "MenuManager.ShowSettings", "MenuStateMachine.Goto controls", "wait 1", "click Gestures",
            "UICancel", "UICancel", "wait 1", "ChapterManager.StartTutorial", "wait 3",
            "press 500 500", "move 500 300", "release 500 300", "wait 1");
        // A swipe up from 500 500 to 500 300 records. In the next steps a 1.2-second hold listens,
        // a double tap forwards and a swipe down uploads.
        play.AssertPrinted("[sfx] gestureRecord", "[sfx] recordStart");
        play.Type("wait 8", "press 500 500", "wait 1.2", "release 500 500", "wait 1").AssertPrinted("[sfx] listenStart");
        play.Type("wait 8", "press 500 500", "release 500 500", "press 500 500", "release 500 500", "wait 1").AssertPrinted("[sfx] forward");
        // With Forward disabled, the same double tap plays cancel instead of forward, so each of
        // the two sounds is printed once.
        play.Type("ActionManager.DisableAction Forward", "press 500 500", "release 500 500", "press 500 500", "release 500 500", "wait 1");
        Assert.Single(play.Lines, l => l == "[sfx] forward");
        Assert.Single(play.Lines, l => l == "[sfx] cancel");
        // With Upload disabled, the swipe down adds a second cancel and never starts an upload.
        play.Type("ActionManager.DisableAction Upload", "press 500 500", "move 500 700", "release 500 700", "wait 1");
        Assert.Equal(2, play.Lines.Count(l => l == "[sfx] cancel"));
        Assert.False(play.Printed("[sfx] uploadStart"));
    }
}
