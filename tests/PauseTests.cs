/*
 * Plays chapter 2 and the tutorial to check the pause menu: the hints view, the controls reminder,
 * quitting to the menu and restarting.
 */
using Xunit;

/// <summary>The pause menu in play: hints, the controls reminder, quitting and restarting.</summary>
public class PauseTests
{
    [Fact]
    public void ThreeHintsOpenTheHintsViewWhichShowsAndPlaysThem()
    {
        var play = new Play().Type("wait 5", "ChapterManager.StartChapter Chapter2Scene", "waitfor Tip: record",
            "TuneLeft", "wait 1", "TuneLeft", "wait 1", "waitfor Scoop: the college", "Pause", "wait 1");
        // After the triggered hints, the pause menu lists Hints between Resume and Controls.
        play.AssertPrinted("[screen] pause: Resume | Hints | Controls");
        play.Type("click HintsButton", "waitfor [hint] 4_14000001");
        play.AssertPrinted("[screen] hints: Pirate | ", "[hint] 5_25841281", "[hint] 4_14000001");
        // The hints view keeps the time loop paused. Two cancels, one for each view, return to
        // play.
        Assert.True(TimeLoopManager.Instance.paused);
        play.Type("UICancel", "wait 1", "UICancel", "wait 1");
        Assert.False(TimeLoopManager.Instance.paused);
    }

    [Fact]
    public void ControlsReminderQuitAndRestart()
    {
        var play = new Play().Type("wait 5", "ChapterManager.StartTutorial", "wait 3", "Pause", "wait 1", "click PhysicalReminderButton", "wait 1");
        play.AssertPrinted("[screen] physicalReminder: Forward | F | Record | R | Upload | U | Listen | L | Tune Left | Left Arrow | Tune Right | Right Arrow | Pause | P");
        play.Type("UICancel", "wait 1", "click QuitToMenuButton", "wait 1");
        // Quitting to the menu empties the station list.
        Assert.Empty(StationManager.Instance.stations);
        play.AssertPrinted("[screen] main: New game");
        play.Type("ChapterManager.StartTutorial", "wait 3", "Pause", "wait 1", "click RestartButton", "wait 6");
        // Restarting goes back through the audio logo, so it is printed a second time.
        Assert.Equal(2, play.Lines.FindAll(l => l.StartsWith("[screen] audiologo")).Count);
        Assert.DoesNotContain(play.Lines, l => l.StartsWith("[exception]"));
    }
}
