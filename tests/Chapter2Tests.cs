/*
 * Plays chapter 2 through one Play object: commands typed in two batches tune, record and upload,
 * with checks on game variables between the batches and, afterwards, on the printed lines, the
 * next chapter and the absence of exception lines.
 */
using Xunit;

/// <summary>Chapter 2: record the campus scoop, upload it to the news, hear the breaking story, then the outro.</summary>
public class Chapter2Tests
{
    [Fact]
    public void CampusScoopUploadedToTheNewsEndsTheChapter()
    {
        var play = new Play().Type("wait 5", "ChapterManager.StartChapter Chapter2Scene",
            "waitfor Achievement chapter2bark", "waitfor Tip: record",
            "TuneLeft", "wait 1", "TuneLeft", "wait 1", "waitfor Scoop: the college", "Record", "wait 7");
        // Checked between the two batches, after the recording and before the upload; the flag
        // name is passed as the failure message, so a failing check shows which flag it was.
        foreach (string flag in new[] { "collegeMessageAlreadyTriggered", "pirateMessageAlreadyTriggered", "talkMessageAlreadyTriggered" })
            Assert.True(VariableManager.Instance.Eval(flag, "true"), flag);
        play.Type("TuneLeft", "wait 1", "TuneLeft", "wait 1", "Upload", "waitfor chapter2completed", "wait 3");
        play.AssertPrinted("[bubble] Pirate Radio 105.9 FM | Pirate: My dog says hello", "Achievement chapter2bark was unlocked!",
            "[record] 4_14000001", "Student: Thanks to the talk show caller", "[sfx] uploadComplete",
            "Audiomatic: The story is out", "Achievement chapter2completed was unlocked!");
        Assert.Equal("Chapter3Scene", ChapterManager.Instance.currentChapter);
        Assert.DoesNotContain(play.Lines, l => l.StartsWith("[exception]"));
    }
}
