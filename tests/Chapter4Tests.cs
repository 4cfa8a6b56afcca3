/*
 * Plays chapter 4 in one batch of typed commands: it records, tunes right twice and uploads, then
 * checks the printed lines, the chapter 4 list variable and the chapter that follows, and that no
 * line contains chapter4kaya.
 */
using Xunit;

/// <summary>Chapter 4 played with typed input: a pirate clip uploaded to the news desk ends it.</summary>
public class Chapter4Tests
{
    [Fact]
    public void PirateClipOnTheNewsDeskEndsTheChapter()
    {
        var play = new Play().Type("wait 5", "ChapterManager.StartChapter Chapter4Scene",
            "waitfor Jenni's tape is with us", "Record", "wait 6",
            "TuneRight", "wait 1", "TuneRight", "wait 1",
            "waitfor Send us what you heard", "Upload",
            "waitfor chapter4completed", "wait 3");
        play.AssertPrinted("[record] 5_5647531",
            "Newsreader: Yesterday a caller on Talk Radio",
            "Achievement chapter4landingplane was unlocked!",
            "[sfx] uploadComplete",
            "Achievement chapter4jenni was unlocked!",
            "Audiomatic: The audiomatic is over.",
            "Achievement chapter4completed was unlocked!");
        // This path must not print anything containing chapter4kaya, even though it unlocks
        // chapter4jenni.
        Assert.False(play.Printed("chapter4kaya"));
        Assert.True(VariableManager.Instance.Eval("list chapter 4", "remembrants"));
        // The chapter leads on to Chapter4aScene, not straight to a fifth chapter.
        Assert.Equal("Chapter4aScene", ChapterManager.Instance.currentChapter);
        Assert.DoesNotContain(play.Lines, l => l.StartsWith("[exception]"));
    }
}
