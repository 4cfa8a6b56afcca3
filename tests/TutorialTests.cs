/*
 * Plays the tutorial through typed commands and checks the printed lines and the chapter and
 * action managers' state. Each test builds its own Play: one walks through every step, one changes
 * the controls scheme first, and one skips the tutorial early.
 */
using System.Linq;
using Xunit;

/// <summary>The tutorial played through the start's scenes with typed input, step by step or skipped.</summary>
public class TutorialTests
{
    /// <summary>
    /// Entries pair a "waitfor" on a prompt's text with the input that answers it. "wait 1" entries
    /// pause between repeated or menu inputs, such as the three Forward presses through the
    /// weather.
    /// </summary>
    public static readonly string[] Steps =
    {
        "waitfor Switch station now", "TuneRight",
        "waitfor Press Record", "Record",
        "waitfor Press Listen now", "Listen",
        "waitfor weather", "Forward", "wait 1", "Forward", "wait 1", "Forward",
        "waitfor tune back to 93", "TuneLeft",
        "waitfor Open the menu now", "Pause", "wait 1", "UICancel",
        "waitfor Upload your recording now", "Upload",
        "waitfor Press any control", "Record",
        "waitfor tutorialcompleted", "wait 1"
    };

    [Fact]
    public void EveryStepLeadsToTheFirstChapter()
    {
        var play = new Play().Type(Play.NewGame).Type(Steps);
        play.AssertPrinted("[screen] audiologo", "[screen] main", "[screen] disclaimer", "[screen] contentwarningmore",
            "[record] tuto2_11112101", "[sfx] listenStart", "Well done. Now tune back to 93", "[screen] pause",
            "[sfx] uploadComplete", "[bed] GP_Audiomatic_Loop", "The audiomatic is over", "Achievement tutorialcompleted was unlocked!");
        Assert.Equal("Chapter1Scene", ChapterManager.Instance.currentChapter);
        Assert.DoesNotContain(play.Lines, l => l.StartsWith("[exception]"));
    }

    [Fact]
    public void TheGesturesSchemeGetsTheGesturesWording()
    {
        // The two UICancel presses back out of the controls and settings menus before the tutorial
        // is started directly, so the Gestures scheme is already chosen when the first guide line
        // prints.
        var play = new Play().Type("wait 5", "MenuManager.ShowSettings", "MenuStateMachine.Goto controls", "wait 1", "click Gestures",
            "UICancel", "UICancel", "wait 1", "ChapterManager.StartTutorial", "waitfor Switch station now");
        play.AssertPrinted("Guide: First, swipe left or right to switch station.");
        Assert.False(play.Printed("press Tune Right"));
    }

    [Fact]
    public void ForwardOnSkipTutorialEndsIt()
    {
        // Forward is typed only once the skip prompt has printed.
        var play = new Play().Type(Play.NewGame).Type("wait 4", "TuneRight", "waitfor skip the tutorial", "Forward", "wait 1");
        play.AssertPrinted("Achievement tutorialcompleted was unlocked!");
        Assert.Equal("Chapter1Scene", ChapterManager.Instance.currentChapter);
        // The tutorial's own listen handler went with it; only the recorder's is left.
        Assert.Equal(1, ActionManager.Instance.ListenHandler.GetListenerCount());
        // No recording happens because the skip comes before the Record prompt.
        Assert.False(play.Printed("[record]"));
    }
}
