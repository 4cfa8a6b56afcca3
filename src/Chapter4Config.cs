/*
 * Sets up and tears down one chapter of the radio game. Init connects player actions to the
 * record, upload, time-loop and tuner managers, rebuilds the station list, fills a missing chapter
 * 3 choice and sets the loop length. Starting the clock, playback and input is handed to the intro
 * transition as a delegate. While playing, sequences entered on the news station unlock
 * achievements, and three of them store a list choice and spawn an outro station whose closing
 * sequences launch the next chapter. Cleanup removes the same action listeners, clears the
 * stations and unloads the scene.
 */
using UnityEngine;
using UnityEngine.Events;

public class Chapter4Config : ChapterConfig
{
    private Station outroAudiomaticStation;

    protected override void Init()
    {
        base.Init();

        // register event handlers
        ActionManager.Instance.RecordHandler.AddListener(RecordManager.Instance.RecordHandler);
        ActionManager.Instance.ListenHandler.AddListener(RecordManager.Instance.ListenHandler);
        ActionManager.Instance.UploadHandler.AddListener(UploadManager.Instance.UploadHandler);
        ActionManager.Instance.ForwardHandler.AddListener(TimeLoopManager.Instance.Forward);
        ActionManager.Instance.TuneLeftHandler.AddListener(TunerManager.Instance.TuneLeft);
        ActionManager.Instance.TuneRightHandler.AddListener(TunerManager.Instance.TuneRight);
        ActionManager.Instance.PauseHandler.AddListener(TimeLoopManager.Instance.PauseGame);
        ActionManager.Instance.ResumeHandler.AddListener(TimeLoopManager.Instance.ResumeGame);
        
        // add and configure stations for this chapter
        StationManager.Instance.ClearStations();
        
        // original stations from audiomatics
        Station news1 = StationManager.Instance.AddStation("28192588", "2", 85.3f);
        Station pop1 = StationManager.Instance.AddStation("10597632", "1", 91.5f);
        Station campusRadio = StationManager.Instance.AddStation("89648399", "4", 95.7f);
        Station talk1 = StationManager.Instance.AddStation("817028", "3", 100.1f);
        Station pirateStation = StationManager.Instance.AddStation("5647531", "5", 105.9f);
        Station pickupFrequency = StationManager.Instance.AddStation("78061975", "6", 110.1f);
        

        // Gives "clip chapter 3" a value when nothing set it earlier, using one of the values
        // chapter 3 writes; a choice already stored is kept.
        if (!(VariableManager.Instance.IsSet("clip chapter 3")))
        {
            VariableManager.Instance.Set("clip chapter 3", "talk");
        }

        // register Bed Triggers
        RegisterBedTriggers();

        // register Hint Triggers
        RegisterHintTriggers();

        // register event handlers for each Station       
        news1.OnEnter.AddListener(Chapter4EnterNewsStation);

        // Default loop length for this chapter, replaced when the audio locale is "De"; both are
        // set before the intro delegate resumes the clock.
        TimeLoopManager.Instance.loopDuration = 167f;

        if (LocalizationManager.Instance.CurrentAudioLocale == "De")
        {
            TimeLoopManager.Instance.loopDuration = 145f;
        }

        // The clock resumes, stations start and input is enabled only when IntroTransitionScreen
        // invokes this delegate; play begins tuned to the pirate station.
        IntroTransitionScreen(delegate ()
        {
            TimeLoopManager.Instance.ResumeClock();

            // start all Stations: Audiomatic for the news station, all non Audiomatics as well
            StationManager.Instance.OnAssetsLoaded();
            StationManager.Instance.ResetOffsets();
            StationManager.Instance.PlayAllNonAudiomatics();
            TunerManager.Instance.ForceStation(pirateStation);

            ActionManager.Instance.preventPause = false;
            ActionManager.Instance.EnableAction(ActionManager.ActionType.All, true);
        });

        PostInit();
    }

    public override void Cleanup()
    {
        // remove event handlers
        ActionManager.Instance.RecordHandler.RemoveListener(RecordManager.Instance.RecordHandler);
        ActionManager.Instance.ListenHandler.RemoveListener(RecordManager.Instance.ListenHandler);
        ActionManager.Instance.UploadHandler.RemoveListener(UploadManager.Instance.UploadHandler);
        ActionManager.Instance.ForwardHandler.RemoveListener(TimeLoopManager.Instance.Forward);
        ActionManager.Instance.TuneLeftHandler.RemoveListener(TunerManager.Instance.TuneLeft);
        ActionManager.Instance.TuneRightHandler.RemoveListener(TunerManager.Instance.TuneRight);
        ActionManager.Instance.PauseHandler.RemoveListener(TimeLoopManager.Instance.PauseGame);
        ActionManager.Instance.ResumeHandler.RemoveListener(TimeLoopManager.Instance.ResumeGame);
        


        // remove stations from this chapter
        StationManager.Instance.ClearStations();

        // unload scene
        ChapterManager.Instance.UnloadChapter("Chapter4Scene");
    }
    
    public void Chapter4EnterNewsStation(Sequence sequence)
    {
        // Fires for every sequence entered on the news station, but nothing happens unless the
        // tuner is on that program.
        if (TunerManager.Instance.TunedInto(sequence.program_id))
        {
            if (sequence.id == "53307214")
            {
               AchievementManager.Instance.Unlock("chapter4landingplane");
            }

            // Stays empty unless one of the three ids below matches, which skips spawning an
            // outro; two of those ids store the same list choice and achievement but pick
            // different outro sequences.
            string outroId = string.Empty;

            if (sequence.id == "24377523") 
            {
                outroId = "52146807";
                VariableManager.Instance.Set("list chapter 4", "collaborators");
                AchievementManager.Instance.Unlock("chapter4kaya");
            }
            else if (sequence.id == "35201336")
            {
                outroId = "84722410";
                VariableManager.Instance.Set("list chapter 4", "remembrants");
                AchievementManager.Instance.Unlock("chapter4jenni");
            }
            else if (sequence.id == "19416526")
            {
                outroId = "61019122";
                VariableManager.Instance.Set("list chapter 4", "remembrants");
                AchievementManager.Instance.Unlock("chapter4jenni");
            }

            if (outroId != string.Empty) 
            {
                // The outro is added as program "outro1" on the news frequency, reusing the news
                // station's static data; Find returns null if no station "2" exists, so this
                // relies on Init having added it.
                outroAudiomaticStation = StationManager.Instance.AddStation(outroId, "outro1", 85.3f, true, StationManager.Instance.stations.Find(s => s.id == "2").staticData);

                outroAudiomaticStation.OnExit.AddListener(Chapter4ExitOutro);
                outroAudiomaticStation.OnEnter.AddListener(CheckEnterBedTriggers);

                StartAudiomatic(outroAudiomaticStation);
            }
        }
    }

    public void Chapter4ExitOutro(Sequence sequence)
    {
        // Any one of these three closing sequences ends the chapter: completion unlocks and the
        // next chapter launches when the outro transition calls back.
        if (sequence.id == "68649713" || sequence.id == "26239039" || sequence.id == "11522337")
        {
            AchievementManager.Instance.Unlock("chapter4completed");

            OutroTransitionScreen(delegate () {
                ChapterManager.Instance.LaunchChapter(nextChapterName, false);
            });
        }
    }
}
