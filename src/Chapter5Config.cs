/*
 * Configures chapter 5 on top of the shared chapter setup. It binds player input events to the
 * recording, upload, time-loop and tuner managers, and builds six stations at fixed frequencies.
 * It hooks ending and achievement handlers onto three of those stations, sets the loop length,
 * then plays the intro transition before handing control to the player. The ending handlers save
 * which ending was reached, lock input, schedule ending audio on the DSP clock and launch the
 * credits on a timer. Cleanup undoes the input bindings and stations and unloads the scene.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using Rewired;
using Newtonsoft.Json;

public class Chapter5Config : ChapterConfig
{
    /// <summary>
    /// Static data passed only to the pirate station in place of its default data.
    /// </summary>
    public StationScriptableObject alternatePirateStationStaticData;
    Station outroAudiomaticStation;

    protected override void Init()
    {
        // Must run first: it loads the sequences, initialises every manager and restores any save
        // before stations are built here.
        base.Init();

        // Every listener added here is removed by the matching line in Cleanup, so each binding
        // added later needs its own removal there or it stays attached to the singleton events.
        ActionManager.Instance.RecordHandler.AddListener(RecordManager.Instance.RecordHandler);
        ActionManager.Instance.ListenHandler.AddListener(RecordManager.Instance.ListenHandler);
        ActionManager.Instance.UploadHandler.AddListener(UploadManager.Instance.UploadHandler);
        ActionManager.Instance.ForwardHandler.AddListener(TimeLoopManager.Instance.Forward);
        ActionManager.Instance.TuneLeftHandler.AddListener(TunerManager.Instance.TuneLeft);
        ActionManager.Instance.TuneRightHandler.AddListener(TunerManager.Instance.TuneRight);
        ActionManager.Instance.PauseHandler.AddListener(TimeLoopManager.Instance.PauseGame);
        ActionManager.Instance.ResumeHandler.AddListener(TimeLoopManager.Instance.ResumeGame);

        // Removes stations left by a previous chapter before this chapter's six are added.
        StationManager.Instance.ClearStations();

        // These frequencies are the same six values base Init assigns to the tuner stops, so the
        // tuner lands on each station.
        Station mostImportantThingStation = StationManager.Instance.AddStation("26683108", "2", 85.3f);
        Station badEndStation = StationManager.Instance.AddStation("94914334", "1", 91.5f);
        Station whyNotChangeYourNameStation = StationManager.Instance.AddStation("29025688", "4", 95.7f);
        Station ageStation = StationManager.Instance.AddStation("56558799", "3", 100.1f);
        Station pirateStation = StationManager.Instance.AddStation("71366863", "5", 105.9f, false, alternatePirateStationStaticData);
        Station recordStoppedStation = StationManager.Instance.AddStation("21538134", "6", 110.1f);

        // base.Init has already restored saved variables, so this default only applies when
        // neither a save nor earlier play has set the value.
        if(!VariableManager.Instance.IsSet("list chapter 4"))
        {
            VariableManager.Instance.Set("list chapter 4", "remembrants");
        }

        pirateStation.OnEnter.AddListener(Chapter5EnterPirateStation);
        pirateStation.OnExit.AddListener(Chapter5ExitPirateStation);
        recordStoppedStation.OnEnter.AddListener(Chapter5EnterPickupStation);
        ageStation.OnEnter.AddListener(Chapter5EnterTalkStation);

        // Both registrations iterate the station list, so they must come after the AddStation
        // calls above.
        RegisterBedTriggers();
        RegisterHintTriggers();

        // The loop runs 169 by default and 167 when the audio locale is De.
        TimeLoopManager.Instance.loopDuration = 169;

        if (LocalizationManager.Instance.CurrentAudioLocale == "De")
        {
            TimeLoopManager.Instance.loopDuration = 167;
        }

        // Runs when the intro tween ends. Base Init set preventPause to true, and it is lifted
        // here. Input is enabled again after the tween's own enable step.
        IntroTransitionScreen(() =>
        {
            TimeLoopManager.Instance.ResumeClock();
            StationManager.Instance.OnAssetsLoaded();
            StationManager.Instance.ResetOffsets();
            StationManager.Instance.PlayAllNonAudiomatics();
            TunerManager.Instance.ForceStation(pirateStation);
            ActionManager.Instance.preventPause = false;
            ActionManager.Instance.EnableAction(ActionManager.ActionType.All, true);
        });

        // The intro tween is still running when this executes, so a fresh-start checkpoint is
        // saved before the player gains control.
        PostInit();
    }

    public override void Cleanup()
    {
        ActionManager.Instance.RecordHandler.RemoveListener(RecordManager.Instance.RecordHandler);
        ActionManager.Instance.ListenHandler.RemoveListener(RecordManager.Instance.ListenHandler);
        ActionManager.Instance.UploadHandler.RemoveListener(UploadManager.Instance.UploadHandler);
        ActionManager.Instance.ForwardHandler.RemoveListener(TimeLoopManager.Instance.Forward);
        ActionManager.Instance.TuneLeftHandler.RemoveListener(TunerManager.Instance.TuneLeft);
        ActionManager.Instance.TuneRightHandler.RemoveListener(TunerManager.Instance.TuneRight);
        ActionManager.Instance.PauseHandler.RemoveListener(TimeLoopManager.Instance.PauseGame);
        ActionManager.Instance.ResumeHandler.RemoveListener(TimeLoopManager.Instance.ResumeGame);

        StationManager.Instance.ClearStations();
        ChapterManager.Instance.UnloadChapter(
            "Chapter5Scene"
        );
    }

    public void Chapter5EnterPirateStation(Sequence sequence)
    {
        // Stay ending. The loop clip is scheduled 22.026 s after the start clip on the DSP clock.
        // Credits are invoked by method name after 14.35 s, so renaming LaunchEndingCredits breaks
        // the Invoke.
        if (sequence.id == "9255567")
        {
            // DISABLE ACTIONS
            SaveManager.Instance.SaveEnding("stay");
            AchievementManager.Instance.Unlock("chapter5stay");
            ActionManager.Instance.DisableAction(ActionManager.ActionType.All, true);
            ActionManager.Instance.preventPause = true;
            SFXManager.Instance.PlayScheduled("endingStayStart", AudioSettings.dspTime, false);
            SFXManager.Instance.PlayScheduled("endingStayLoop", AudioSettings.dspTime + 22.026, true);
            Invoke("LaunchEndingCredits", 14.35f);
        }
        else if (sequence.id == "42631288")
        {
            // DISABLE ACTIONS
            SaveManager.Instance.SaveEnding("leave");
            AchievementManager.Instance.Unlock("chapter5leave");
            ActionManager.Instance.DisableAction(ActionManager.ActionType.All, true);
            ActionManager.Instance.preventPause = true;
        }
    }

    public void Chapter5ExitPirateStation(Sequence sequence)
    {
        // The outro fade only darkens the screen; credits for this ending were already scheduled
        // on entry.
        if (sequence.id == "9255567")
        {
            TimeLoopManager.Instance.PauseClock();
            OutroTransitionScreen(() => { });
        }
        else if (sequence.id == "96501577")
        {
            TimeLoopManager.Instance.PauseClock();
            OutroTransitionScreen(() => { });
            SFXManager.Instance.PlayScheduled("endingLeaveStart", AudioSettings.dspTime, false);
            SFXManager.Instance.PlayScheduled("endingLeaveLoop", AudioSettings.dspTime + 11.884, true);
            Invoke("LaunchEndingCredits", 11.89f);
        }
    }

    public void LaunchEndingCredits()
    {
        // Both endings set preventPause to true, so it is cleared before the credits menu opens.
        ActionManager.Instance.preventPause = false;
        AchievementManager.Instance.Unlock("chapter5completed");
        MenuManager.Instance.LaunchEndingCredits();
    }

    public void Chapter5EnterPickupStation(Sequence sequence)
    {
        // Station events can fire for a station the player is not on, so the achievement also
        // requires being tuned to the sequence's program.
        if (TunerManager.Instance.TunedInto(sequence.program_id))
        {
            if (sequence.id == "93759854")
            {
                AchievementManager.Instance.Unlock("chapter5resistance");
            }
        }
    }

    public void Chapter5EnterTalkStation(Sequence sequence)
    {
        if (TunerManager.Instance.TunedInto(sequence.program_id))
        {
            if (sequence.id == "64569368")
            {
                AchievementManager.Instance.Unlock("chapter5paradox");
            }
        }
    }
}
