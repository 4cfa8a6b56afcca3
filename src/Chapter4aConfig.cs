/*
 * Sets up and tears down one chapter of the radio game. Init connects player actions to the
 * record, upload, time-loop and tuner managers, builds five stations with tuner stops matching
 * their frequencies, and fills a missing chapter 4 list choice. Starting the clock, playback and
 * input is handed to the intro transition as a delegate. During play, the news, talk and pop
 * stations each set a story flag when a certain sequence starts, whether or not the player is
 * listening. When the player is tuned in, certain sequences unlock an achievement or spawn an
 * outro station, and the outro's closing sequences launch the next chapter. Cleanup removes the
 * same action listeners, clears the stations and unloads the scene.
 */
using UnityEngine;
using UnityEngine.Events;

public class Chapter4aConfig : ChapterConfig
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
        Station news1 = StationManager.Instance.AddStation("98513524", "2", 85.3f);
        Station pop1 = StationManager.Instance.AddStation("21610417", "1", 91.5f);
        Station campusRadio = StationManager.Instance.AddStation("63528848", "4", 95.7f);
        Station talk1 = StationManager.Instance.AddStation("96612589", "3", 100.1f);        
        StationManager.Instance.AddStation("53141422", "6", 110.1f);
        // The five stops are exactly the frequencies of the five stations added above, so a
        // station added or moved needs its stop updated here too.
        TunerManager.Instance.tunerStops = new float[] { 85.3f, 91.5f, 95.7f, 100.1f, 110.1f };

        // Defaults the chapter 4 list choice to "remembrants", one of the two values chapter 4
        // writes, only when nothing set it before.
        if (!(VariableManager.Instance.IsSet("list chapter 4")))
        {
            VariableManager.Instance.Set("list chapter 4", "remembrants");
        }

        // register event handlers for each Station       
        news1.OnEnter.AddListener(Chapter4aEnterNewsStation);
        talk1.OnEnter.AddListener(Chapter4aEnterTalkStation);
        pop1.OnEnter.AddListener(Chapter4aEnterPopStation);

        // register Bed Triggers
        RegisterBedTriggers();

        // register Hint Triggers
        RegisterHintTriggers();

        // Only the "De" audio locale changes the loop length here; every other locale keeps
        // whatever loopDuration TimeLoopManager already holds.
        if (LocalizationManager.Instance.CurrentAudioLocale == "De")
        {
            TimeLoopManager.Instance.loopDuration = 169f;
        }

        // The clock resumes, stations start and input is enabled only when IntroTransitionScreen
        // invokes this delegate; play begins on the campus radio station.
        IntroTransitionScreen(delegate ()
        {
            TimeLoopManager.Instance.ResumeClock();

            // start all Stations: Audiomatic for the news station, all non Audiomatics as well
            StationManager.Instance.OnAssetsLoaded();
            StationManager.Instance.ResetOffsets();
            StationManager.Instance.PlayAllNonAudiomatics();
            TunerManager.Instance.ForceStation(campusRadio);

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
        ChapterManager.Instance.UnloadChapter("Chapter4aScene");
    }

    public void Chapter4aEnterTalkStation(Sequence sequence)
    {
        // This flag is set whenever the sequence starts on the talk station, tuned in or not, and
        // is stored as the string "true".
        if (sequence.id == "52721494")
        {
            VariableManager.Instance.Set("sent_food", "true");
        }

        // Both branches below need the player tuned into the talk program: one only unlocks an
        // achievement, the other spawns the talk outro.
        if (TunerManager.Instance.TunedInto(sequence.program_id))
        {            
            if (sequence.id == "51608942") // Lisa: 03A
            {
                AchievementManager.Instance.Unlock("chapter4aparty");
            }
            else if (sequence.id == "17822277") // Lisa: 03B
            {
                // Outro on the talk frequency, reusing station "3"'s static data; each of the
                // three outro spawners overwrites outroAudiomaticStation, so the field keeps only
                // the latest one.
                outroAudiomaticStation = StationManager.Instance.AddStation("13206125", "outro1", 100.1f, true, StationManager.Instance.stations.Find(s => s.id == "3").staticData);

                outroAudiomaticStation.OnExit.AddListener(Chapter4aExitOutro);
                outroAudiomaticStation.OnEnter.AddListener(CheckEnterBedTriggers);

                StartAudiomatic(outroAudiomaticStation);
            }
        }
    }

    public void Chapter4aEnterNewsStation(Sequence sequence)
    {
        // Same pattern as the talk station: the flag is set even when the player is elsewhere,
        // while the outro sequence spawns an outro only if the tuner is on the news program.
        if (sequence.id == "99570038")
        {
            VariableManager.Instance.Set("sent_action", "true");
        }
        else if (sequence.id == "40351548")
        {
            if (TunerManager.Instance.TunedInto(sequence.program_id)) // Hugo: 01
            {
                outroAudiomaticStation = StationManager.Instance.AddStation("28303914", "outro1", 85.3f, true, StationManager.Instance.stations.Find(s => s.id == "2").staticData);

                outroAudiomaticStation.OnExit.AddListener(Chapter4aExitOutro);
                outroAudiomaticStation.OnEnter.AddListener(CheckEnterBedTriggers);

                StartAudiomatic(outroAudiomaticStation);
            }
        }
    }

    public void Chapter4aEnterPopStation(Sequence sequence)
    {
        // Same pattern again for the pop station: the hardware flag needs no tuning, the outro
        // needs the player listening.
        if (sequence.id == "89420594")
        {
            VariableManager.Instance.Set("sent_hardware", "true");
        }
        else if (sequence.id == "98652207")
        {
            if (TunerManager.Instance.TunedInto(sequence.program_id)) // Star 91.05 02
            {
                outroAudiomaticStation = StationManager.Instance.AddStation("50927923", "outro1", 91.5f, true, StationManager.Instance.stations.Find(s => s.id == "1").staticData);

                outroAudiomaticStation.OnExit.AddListener(Chapter4aExitOutro);
                outroAudiomaticStation.OnEnter.AddListener(CheckEnterBedTriggers);

                StartAudiomatic(outroAudiomaticStation);
            }
        }
    }

    public void Chapter4aExitOutro(Sequence sequence)
    {
        // Any one of these three closing sequences ends the chapter: completion unlocks and the
        // next chapter launches when the outro transition calls back.
        if (sequence.id == "41298458" || sequence.id == "15371542" || sequence.id == "8897898")
        {
            AchievementManager.Instance.Unlock("chapter4acompleted");

            OutroTransitionScreen(delegate ()
            {
                ChapterManager.Instance.LaunchChapter(nextChapterName, false);
            });
        }
    }
}
