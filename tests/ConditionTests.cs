using System.Collections.Generic;
using Xunit;

/// <summary>
/// The transition that ConditionManager picks from the variables and the uploads, in a chapter's
/// document as the game loads it.
/// </summary>
public class ConditionTests
{
    [Fact]
    public void TheWeightiestTransitionWhoseConditionsHoldIsTaken()
    {
        new Play().Type("wait 5", "ChapterManager.StartChapter Chapter2Scene", "wait 1");
        Sequence headlines = SequenceManager.Instance.Get("12000001");
        string Next() => ConditionManager.FindFirstPossibleTransition(headlines).transition.post_id;

        // Nothing sent: the default, the last transition, plays.
        Assert.Equal("12000001", Next());

        // The campus scoop sent to the news holds the "or" alone.
        var upload = new Upload("14000001", "2", 0, 0, new List<string>());
        UploadManager.Instance.uploads.Add(upload);
        Assert.Equal("12000002", Next());
        Assert.True(upload.consumed);

        // With the college flag the "and" holds too, and its weight comes first.
        VariableManager.Instance.Set("collegeMessageAlreadyTriggered", "true");
        ExecutedTransition executed = ConditionManager.FindFirstPossibleTransition(headlines);
        Assert.Equal("42486711", executed.transition.post_id);
        Assert.Same(upload, executed.upload);
    }
}
