/*
 * Plays chapters, quits, and boots new sessions on the same save folder to check what Easy Save
 * restores. The first test checks that Continue brings back chapter 2 with its record, upload,
 * hints and variables. The second checks that a scrambled record survives, and that once progress
 * is cleared, chapter select starts chapter 3 from its checkpoint.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>Easy Save's progress, checkpoints and endings, restored after a restart.</summary>
public class SaveTests
{
    [Fact]
    public void ContinueRestoresTheChapterVariablesRecordUploadsAndHints()
    {
        var tutorial = new Play().Type("wait 5", "ChapterManager.StartTutorial", "wait 3", "Record", "wait 6");
        // The tutorial saves no progress, so it does not make Continue appear.
        Assert.False(SaveManager.Instance.HasProgress());

        var play = new Play().Type("wait 5", "ChapterManager.StartChapter Chapter2Scene", "waitfor Tip: record",
            "TuneLeft", "wait 1", "TuneLeft", "wait 1", "waitfor Scoop: the college", "Record", "wait 7", "Upload", "wait 1", "quit");
        // The first session has quit after the upload, so this one reads what that session saved.
        var restarted = new Play(savePath: play.SavePath).Type("wait 5");
        restarted.AssertPrinted("[screen] main: New game | Continue | Settings");
        restarted.Type("click ContinueButton", "wait 6");
        Assert.Equal("Chapter2Scene", ChapterManager.Instance.currentChapter);
        Assert.Equal("14000001", RecordManager.Instance.currentRecord.id);
        Assert.Equal("14000001", UploadManager.Instance.uploads.Single().sequence_id);
        // The three triggered hints come back; they are sorted because their stored order is not
        // what is checked.
        Assert.Equal(new[] { 1, 2, 3 }, HintSystemManager.Instance.triggeredHints.Select(h => h.priority).OrderBy(p => p));
        Assert.True(VariableManager.Instance.Eval("collegeMessageAlreadyTriggered", "true"));
        Assert.True(HintSystemManager.Instance.HintsAvailable);
    }

    [Fact]
    public void ScrambledRecordIsRestoredAndChapterSelectStartsFromTheCheckpoint()
    {
        var play = new Play().Type("wait 5", "ChapterManager.StartChapter Chapter3Scene", "wait 6", "TuneRight", "wait 2", "Record", "wait 6", "quit");
        new Play(savePath: play.SavePath).Type("wait 5", "click ContinueButton", "wait 6");
        Assert.Equal(new List<string> { "SCRAMBLED" }, RecordManager.Instance.currentRecord.tags);
        Assert.Equal("[Scrambled broadcast]", RecordManager.Instance.currentRecord.content);

        // With progress cleared, chapter select starts chapter 3 from its checkpoint, with no
        // record and the checkpoint's variables.
        SaveManager.Instance.ClearProgress();
        var select = new Play(savePath: play.SavePath).Type("wait 5", "MenuStateMachine.Goto chapterselect", "wait 1");
        select.AssertPrinted("Chapter 3 | The scrambled pickup.");
        var chapter3 = UnityEngine.Engine.FindAll<ChapterSelectButton>().Single(b => b.title.text == "Chapter 3");
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(chapter3.gameObject);
        select.Type("Return", "wait 6");
        Assert.Equal("Chapter3Scene", ChapterManager.Instance.currentChapter);
        Assert.Null(RecordManager.Instance.currentRecord);
        Assert.Equal(SaveManager.Instance.GetCheckpoint("Chapter3Scene").variables, VariableManager.Instance.variables);
    }
}
