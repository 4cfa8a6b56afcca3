/*
 * Checks single rules of the game's managers, mostly in a chapter 2 session started by the
 * Chapter2 helper. The rules are which hints count as latest, the time loop's distortion, pause
 * and restart, a pending upload dropped on quit, tuning between stations, the bed's playback time
 * and the sequence-tag condition. Each test reads the managers' singletons after its typed
 * commands.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: hints, the time loop, the tuner, beds and tags.</summary>
public class RuleTests
{
    static Play Chapter2()
    {
        return new Play().Type("wait 5", "ChapterManager.StartChapter Chapter2Scene", "wait 5");
    }

    [Fact]
    public void LatestHintsAreTheHighestRunOfThreeConsecutivePriorities()
    {
        new Play();
        HintSystemManager hints = HintSystemManager.Instance;
        int[] Latest(params int[] priorities)
        {
            // Init clears earlier triggers, so each call starts with no hints.
            hints.Init();
            foreach (int p in priorities) hints.TriggerHint(new HintTrigger("s" + p, p));
            return hints.GetLatestHints().Select(h => h.priority).ToArray();
        }
        // The latest hints are the highest run of three consecutive priorities. 1,2,3,5,6,7 gives
        // 5,6,7, and trigger order does not matter, since 4,2,3 gives 2,3,4. A gap (1,2,4) or a
        // repeat (1,1,2) leaves none.
        Assert.Equal(new[] { 5, 6, 7 }, Latest(1, 2, 3, 5, 6, 7));
        Assert.Equal(new[] { 2, 3, 4 }, Latest(4, 2, 3));
        Assert.Equal(new[] { 2, 3, 4 }, Latest(1, 2, 3, 4));
        Assert.Empty(Latest(1, 2, 4));
        Assert.Empty(Latest(1, 1, 2));
    }

    [Fact]
    public void TimeLoopDistortsLocksPausesWithTheMenuAndRestartsTheStations()
    {
        var play = Chapter2().Type("wait 171");
        TimeLoopManager loop = TimeLoopManager.Instance;
        loop.loopDistorsionTargetMixer.GetFloat("BitCrushWet", out float wet);
        // At 171 seconds the BitCrushWet mixer value is still 0.
        Assert.Equal(0f, wet);
        play.Type("Pause", "wait 2");
        float held = loop.currentTime;
        play.Type("wait 3");
        // While paused, currentTime does not move.
        Assert.Equal(held, loop.currentTime);
        play.Type("UICancel", "wait 5");
        // Within 5 seconds of resuming, the loop sound plays and Record is locked.
        play.AssertPrinted("[sfx] timeLoop");
        Assert.False(ActionManager.Instance.ActionEnabled(ActionManager.ActionType.Record));
        play.Type("wait 6");
        // Six seconds later the first loop has begun: the count is 1, the clock is near 0, Record
        // is enabled again and the current station is on sequence 97131789.
        Assert.Equal(1, loop.loopCount);
        Assert.True(loop.currentTime < 3f);
        Assert.True(ActionManager.Instance.ActionEnabled(ActionManager.ActionType.Record));
        Assert.Equal("97131789", TunerManager.Instance.currentStation.currentSequence.id);
    }

    [Fact]
    public void AnUploadPendingWhenTheChapterIsQuitIsDropped()
    {
        // The upload is started and the chapter is quit while it is still pending.
        var play = Chapter2().Type("waitfor Tip: record", "Record", "wait 7", "waitfor Static hisses", "wait 4.6", "Upload", "Pause", "wait 1",
            "click QuitToMenuButton", "wait 1").AssertPrinted("upload pending");
        // Lines printed before the quit are skipped, so only the restarted chapter's output is
        // checked.
        int quit = play.Lines.Count;
        play.Type("ChapterManager.StartChapter Chapter2Scene", "wait 12");
        Assert.Empty(UploadManager.Instance.uploads);
        Assert.DoesNotContain(play.Lines.Skip(quit), l => l.Contains("uploadComplete") || l.StartsWith("[exception]"));
    }

    [Fact]
    public void TuningMovesBetweenStopsWithNoiseOnTheWayAndWraps()
    {
        var play = Chapter2().Type("TuneRight", "wait 0.1");
        TunerManager tuner = TunerManager.Instance;
        // 0.1 s after TuneRight the tuner is moving. White noise rises along the way and falls
        // back to 0 once the tuner settles on 110.1.
        Assert.True(tuner.isTuning);
        play.Type("wait 0.3");
        Assert.True(tuner.whiteNoiseSource.volume > 0f);
        play.Type("wait 1");
        Assert.Equal(110.1f, tuner.currentFrequency, 2);
        Assert.Equal(0f, tuner.whiteNoiseSource.volume);
        play.Type("TuneRight", "wait 1");
        // A second TuneRight lands on station 2, and TuneLeft from there lands on station 6.
        Assert.Equal("2", tuner.currentStation.id);
        play.Type("TuneLeft", "wait 1");
        Assert.Equal("6", tuner.currentStation.id);
    }

    [Fact]
    public void BedPlaysFromTheStationTimeWhenTunedInAndAfterAPause()
    {
        var play = Chapter2().Type("wait 6");
        Station news = StationManager.Instance.stations.Find(s => s.id == "2");
        news.StartBed("GP_Audiomatic_Loop");
        Assert.True(news.lastBedStart > 0f);
        play.Type("wait 2.3", "TuneRight", "wait 1", "TuneRight", "wait 1");
        AudioSource bed = news.GetComponent<AudioGroup>().bedSource;
        // The expected bed time is the station's played time minus the bed start, wrapped into 8
        // seconds. For example, 11.5 − 3.0 = 8.5 wraps to 0.5.
        float Expected() { return Mathf.Repeat(news.playedOffset + news.currentSequencePlayedOffset - news.lastBedStart, 8f); }
        Assert.Equal(Expected(), bed.time, 1);
        // Pausing and resuming must leave the bed at the same computed place.
        play.Type("Pause", "wait 1", "UICancel", "wait 0.5");
        Assert.Equal(Expected(), bed.time, 1);
    }

    [Fact]
    public void CurrentSequenceHasTagIsEvaluated()
    {
        new Play();
        var tagged = new Sequence("t", "T", "x", "host", false, 0, false, "t", 1, "1", "", new Transition[0], new List<string> { "loud" });
        // The sequence is tagged "loud" while the condition asks for "LOUD", so the tag must match
        // regardless of case.
        var condition = (ConditionFactor)new ConditionValueFactor("currentSequenceHasTag", false) { args = { "LOUD" } };
        var transition = new Transition("t", "t", "", condition);
        tagged.transitions = new[] { transition, new Transition("t", "u", "", new ConditionFactor("auto")) };
        SequenceManager.Instance.SetSequences(new Chapter { sequences = new[] { tagged } });
        // The tag transition comes before the automatic one, and it is the one chosen.
        Assert.Same(transition, ConditionManager.FindFirstPossibleTransition(tagged).transition);
    }
}
