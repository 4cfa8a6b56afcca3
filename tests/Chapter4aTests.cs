using Xunit;

/// <summary>Chapter 4a played with typed input: an upload makes a station air its drive, then its outro ends the chapter.</summary>
public class Chapter4aTests
{
    static Play Start() { return new Play().Type("wait 5", "ChapterManager.StartChapter Chapter4aScene"); }

    static void AssertCompleted(Play play, string outro)
    {
        play.AssertPrinted("[bed] GP_Audiomatic_Loop", outro, "Achievement chapter4acompleted was unlocked!");
        Assert.Equal("Chapter5Scene", ChapterManager.Instance.currentChapter);
        Assert.True(VariableManager.Instance.Eval("list chapter 4", "remembrants"));
        Assert.DoesNotContain(play.Lines, l => l.StartsWith("[exception]"));
    }

    [Fact]
    public void StudentAppealUploadedToTalkRadioEndsInTheFoodDrive()
    {
        // Campus plays its remembrants hour (list chapter 4 defaults to remembrants); a student's line
        // uploaded to Talk Radio is replayed, then the food drive, the party and the outro follow.
        var play = Start().Type("waitfor campus food bank is empty", "Record", "waitfor recordComplete", "wait 1.2",
            "TuneRight", "wait 1", "Upload", "waitfor chapter4acompleted", "wait 3");
        play.AssertPrinted("[record] 4_40000102", "Talk Radio 100.1 FM | Student: Students, the campus food bank",
            "send food to the campus food bank", "Achievement chapter4aparty was unlocked!");
        Assert.True(VariableManager.Instance.Eval("sent_food", "true"));
        AssertCompleted(play, "The food drive fills the campus");
    }

    [Fact]
    public void StarFmClipUploadedToTheNewsEndsInTheCallToAction()
    {
        var play = Start().Type("wait 6", "TuneLeft", "waitfor cheerful song", "Record", "waitfor recordComplete", "wait 1.2",
            "TuneLeft", "wait 1", "Upload", "waitfor chapter4acompleted", "wait 3");
        play.AssertPrinted("[record] 1_10000101", "Mindful News 85.3 FM | DJ Nova: A cheerful song", "it is time to act");
        Assert.False(play.Printed("chapter4aparty"));
        Assert.True(VariableManager.Instance.Eval("sent_action", "true"));
        AssertCompleted(play, "The town hall fills with people");
    }
}
