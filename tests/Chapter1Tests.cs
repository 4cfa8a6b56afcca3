using System.Linq;
using Xunit;

/// <summary>Chapter 1 played through a time loop to chapter1completed: a flu report uploaded to the news is
/// replayed there; after the loop, the anonymous caller uploaded to the pirate opens "Unlock opportunity".</summary>
public class Chapter1Tests
{
    [Fact]
    public void UploadsAndALoopLeadToTheSecondChapter()
    {
        var play = new Play().Type("wait 5", "ChapterManager.StartChapter Chapter1Scene",
            "waitfor calm headlines", "TuneRight", "waitfor has the flu", "Record", "wait 7",
            "TuneLeft", "wait 1", "Upload", "waitfor Mindful News 85.3 FM | DJ Nova",
            "TuneRight", "wait 1", "TuneRight", "wait 150", "waitfor Talk Radio, where the city speaks",
            "waitfor the signal tower is hiding", "Record", "wait 7", "TuneRight", "wait 1", "Upload",
            "waitfor The lock is open");
        // The talk station's starter was heard again: the loop restarted the stations.
        Assert.Equal(1, TimeLoopManager.Instance.loopCount);
        Assert.Equal(2, HintSystemManager.Instance.triggeredHints.Count);
        // "Lock Still Open" is the third hint and, titled as the handler reads, records into the outro.
        play.Type("waitfor record while the lock is open");
        Assert.True(HintSystemManager.Instance.HintsAvailable);
        play.Type("Record", "waitfor chapter1completed", "wait 4");
        play.AssertPrinted("Regular programs resume", "Achievement chapter1flu was unlocked!", "[record] 1_84667969",
            "a listener sent us a report about the flu", "[sfx] timeLoop", "Achievement chapter1anone was unlocked!",
            "[record] 3_20827723", "[bed] GP_Blockade_Hum", "Pirate Radio 105.9 FM | Caller: Hi, I won't say my name",
            "That's the anonymous caller", "The blockade opens for now", "Achievement chapter1completed was unlocked!", "[voice] outro1_3876112");
        Assert.Equal("Chapter2Scene", ChapterManager.Instance.currentChapter);
        Assert.DoesNotContain(play.Lines, l => l.StartsWith("[exception]"));
    }
}
