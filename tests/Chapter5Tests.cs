using System.Linq;
using Xunit;

/// <summary>Chapter 5 played to each ending: the upload to the pirate station picks stay or leave.</summary>
public class Chapter5Tests
{
    static Play Ending(string tune, string achievement, string back, string ending, string reader = "wait 0")
    {
        var play = new Play().Type("wait 5", reader, "ChapterManager.StartChapter Chapter5Scene", "waitfor You found us", tune,
            "waitfor " + achievement, "Record", "wait 6", back, "wait 1", "Upload", "waitfor chapter5" + ending, "wait 8");
        // The exit of the ending sequence paused the clock and opened the outro.
        Assert.False(TimeLoopManager.Instance.running);
        Assert.True(UnityEngine.Engine.FindAll<Chapter5Config>().First().transitionCanvasGroup.gameObject.activeSelf);
        play.Type("waitfor [screen] credits", "wait 2", "MainMenu.ExitCredits", "wait 1");
        play.AssertPrinted("Achievement " + achievement + " was unlocked!", "Achievement chapter5completed was unlocked!",
            "[sfx] ending" + char.ToUpper(ending[0]) + ending.Substring(1) + "Start", "[screen] credits");
        Assert.True(SaveManager.Instance.HasReachedEnding(ending));
        Assert.Null(SFXManager.Instance.GetCurrentSource("ending" + char.ToUpper(ending[0]) + ending.Substring(1) + "Loop"));
        Assert.True(UnityEngine.Engine.FindAll<MainMenu>().First().creditsButton.activeSelf);
        Assert.DoesNotContain(play.Lines, l => l.StartsWith("[exception]"));
        return play;
    }

    [Fact]
    public void UploadingTheResistanceSignalStays()
    {
        var play = Ending("TuneRight", "chapter5resistance", "TuneLeft", "stay", "hold AccessibilityModeChange 5.1");
        play.AssertPrinted("[record] 6_93759854", "Then we stay.");
        // The ending left play for the menus, so the reader reads them again.
        Assert.True(UAP_AccessibilityManager.IsActive());
    }

    [Fact]
    public void UploadingTheParadoxInterruptsThenLeaves()
    {
        var play = Ending("TuneLeft", "chapter5paradox", "TuneRight", "leave");
        play.AssertPrinted("[record] 3_64569368", "A paradox on my frequency?", "Goodbye, city.");
    }
}
