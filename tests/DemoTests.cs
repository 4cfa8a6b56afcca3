/*
 * Drives the demo build from its intro through the guided first chapter, checking after each step
 * which actions ActionManager enables and which state the tutorial hint animator shows. The
 * helpers read the singletons the Play session boots, so each assertion sees the live game after
 * the typed commands have run. The first test follows one run to the ending, stores typed e-mails
 * in a dated file in the save folder and restarts through the button. The second restarts the
 * kiosk by F1 and by idling, counting printed intro screens to tell each restart apart.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using A = ActionManager.ActionType;

/// <summary>The demo start: menu, guided chapter, ending view and e-mails, kiosk restarts.</summary>
public class DemoTests
{
    /// <summary>
    /// Every demo run starts with these commands; the waitfor returns only once the record prompt
    /// is printed, so the chapter is ready for input.
    /// </summary>
    static readonly string[] ToChapter = { "wait 1", "click IntroContinue", "click StartDemoButton", "waitfor Press Record" };
    static string Hint() => Engine.FindAll<PAX_Chapter2Config>().First().tutorialAnimator.currentState;
    static bool On(A a) => ActionManager.Instance.ActionEnabled(a);
    /// <summary>
    /// One intro screen is printed per boot or restart, so the count is two after one restart and
    /// three after two.
    /// </summary>
    static int Intros(Play p) => p.Lines.Count(l => l.StartsWith("[screen] intro"));

    [Fact]
    public void GuidedDemoToEndingEmailAndRestart()
    {
        var play = new Play(demo: true).Type(ToChapter);
        Assert.True(On(A.Record) && !On(A.Tuner) && !On(A.Upload) && !TimeLoopManager.Instance.running);
        play.Type("wait 6");
        Assert.Equal("RecordAction", Hint());
        play.Type("Record", "waitfor tune left", "wait 2", "Record", "wait 1");
        Assert.True(On(A.Tuner) && !On(A.Record));
        Assert.Equal("TunerAction", Hint());
        play.Type("TuneLeft", "waitfor Press Upload now", "wait 6", "TuneLeft", "wait 1");
        Assert.Equal("UploadAction", Hint());
        Assert.Equal(100.1f, TunerManager.Instance.currentStation.frequency);
        play.Type("Upload", "waitfor uploadComplete");
        Assert.True(On(A.Forward) && On(A.Record) && On(A.Tuner) && On(A.Listen));
        // Typing and clicking count as input: a slow visitor is not restarted.
        play.Type("waitfor [screen] ending", "wait 50", "type someone@example.com", "wait 50", "click SubmitEmailButton", "wait 50",
            "type", "click SubmitEmailButton", "type other@example.com"); // empty: ignored
        // Once the upload completes, the guided chapter has taken all these listeners off, so the
        // four counts must sum to zero.
        Assert.Equal(0, ActionManager.Instance.RecordHandler.GetListenerCount() + ActionManager.Instance.TuneRightHandler.GetListenerCount()
            + RecordManager.Instance.OnRecordingDone.GetListenerCount() + UploadManager.Instance.OnUploadingDone.GetListenerCount());
        foreach (string flag in new[] { "college", "pirate", "talk" })
            Assert.True(VariableManager.Instance.Eval(flag + "MessageAlreadyTriggered", "true"), flag);
        play.Type("click RestartButton", "wait 1");
        Assert.Single(play.Lines, l => l == "[sfx] recordStart");
        play.AssertPrinted("[screen] disclaimer", "[record] 5_48230152", "Talk Radio 100.1 FM | Pirate: This is worth keeping",
            "Audiomatic: Demo complete", "[screen] ending: Thanks for playing");
        // The file name carries today's date as month-day-year, so the test reads the file written
        // during this run.
        string file = Path.Combine(play.SavePath, "emails_" + DateTime.Now.ToString("MM-dd-yyyy") + ".txt");
        // The empty entry is not written; only the two addresses appear, in the order they were
        // typed.
        Assert.Equal(new[] { "someone@example.com", "other@example.com" }, File.ReadAllLines(file));
        Assert.Equal(2, Intros(play));
        Assert.DoesNotContain(play.Lines, l => l.StartsWith("[exception]"));
    }

    [Fact]
    public void F1OrIdlingRestartsTheKiosk()
    {
        var play = new Play(demo: true).Type(ToChapter);
        Assert.True(SaveManager.Instance.HasProgress());
        play.Type("wait 6", "Record", "waitfor tune left", "wait 2", "TuneRight", "wait 1");
        Assert.Equal(110.1f, TunerManager.Instance.currentStation.frequency);
        play.Type("F1", "wait 1");
        // F1 clears the saved progress as well as bringing the intro back.
        Assert.False(SaveManager.Instance.HasProgress());
        Assert.Equal(2, Intros(play));
        play.Type(ToChapter);
        // Listen counts as input, so the idle restart has not fired after this 85-second wait. The
        // next 6 seconds pass the idle limit, and a third intro appears.
        play.Type("Listen", "wait 85"); // a key press resets the idle count
        Assert.Equal(2, Intros(play));
        play.Type("wait 6");
        Assert.Equal(3, Intros(play));
        Assert.False(SaveManager.Instance.HasProgress());
        Assert.DoesNotContain(play.Lines, l => l.StartsWith("[exception]"));
    }
}
