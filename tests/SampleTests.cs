using Xunit;

/// <summary>The main menu's custom chapter button starts SampleScene: its intro audiomatic plays and station 1's
/// starter is entered (SampleConfig logs it).</summary>
public class SampleTests
{
    [Fact]
    public void CustomChapterButtonStartsTheSample()
    {
        var play = new Play().Type("wait 5", "click StartCustomButton", "wait 8");
        play.AssertPrinted("Start custom chapter", "We have entered the sequence 123456789",
            "Star FM 0 FM | Audiomatic: This is the sample chapter's automatic broadcast.", "The sample intro keeps playing.");
        Assert.Equal("SampleScene", ChapterManager.Instance.currentChapter);
        Assert.DoesNotContain(play.Lines, l => l.StartsWith("[exception]"));
    }
}
