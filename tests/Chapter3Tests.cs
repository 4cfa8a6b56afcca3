using Xunit;

/// <summary>Chapter 3: the scrambled pickup on 110.1, its stabiliser, and the outros.</summary>
public class Chapter3Tests
{
    static readonly string[] Start = { "wait 5", "ChapterManager.StartChapter Chapter3Scene", "wait 6" };

    static void AssertEnded(Play play, string achievement, string clip)
    {
        play.AssertPrinted("Achievement " + achievement + " was unlocked!", "[bed] GP_Audiomatic_Loop", "Achievement chapter3completed was unlocked!");
        Assert.True(VariableManager.Instance.Eval("clip chapter 3", clip));
        Assert.Equal("Chapter4Scene", ChapterManager.Instance.currentChapter);
        Assert.DoesNotContain(play.Lines, l => l.StartsWith("[exception]"));
    }

    [Fact]
    public void ScrambledPickupClipSentToTalkEndsTheChapter()
    {
        // Record the pickup (becomes SCRAMBLED), tune back to 100.1 and upload it to Talk Radio.
        var play = new Play().Type(Start).Type("TuneRight", "wait 2", "Record", "wait 6",
            "TuneLeft", "wait 1", "TuneLeft", "wait 1", "Upload", "waitfor chapter3completed", "wait 3");
        play.AssertPrinted("[record] ch3_scrambled1_", "Achievement chapter3music was unlocked!", "Talk Radio 100.1 FM | Audiomatic:");
        AssertEnded(play, "chapter3talk", "talk");
    }

    [Fact]
    public void StabiliserExtendsThePickupAndItsClearClipGoesToTheNews()
    {
        // Record the pirate's stabiliser, upload it to the pickup, record its clear broadcast, send it to 85.3.
        var play = new Play().Type(Start).Type("waitfor upload it to the pickup", "Record", "wait 6",
            "TuneRight", "wait 1", "Upload", "waitfor clear at last", "Record", "wait 6",
            "TuneRight", "wait 1", "Upload", "waitfor chapter3completed", "wait 3");
        play.AssertPrinted("[record] 5_51000001", "Pickup 110.1 FM | Student: Pickup one, clear at last", "[record] 6_1_61000002",
            "Mindful News 85.3 FM | Audiomatic:");
        AssertEnded(play, "chapter3news", "news");
    }
}
