/*
 * Sets up the first chapter. It binds player actions to manager handlers, rebuilds the stations
 * with four regular programs plus intro and outro audiomatic stations, sets the tuner stops and
 * loop length, and hooks sequence events. After the intro transition the clock starts and the
 * intro audiomatic plays; when the intro's final sequence exits, the regular stations start and
 * all actions unlock. Recording during the sequence titled "Unlock opportunity" starts the outro,
 * whose final sequence unlocks the completion achievement and launches the next chapter. Cleanup
 * must remove the same listeners Init added.
 */
using DG.Tweening;
using UnityEngine;

public class Chapter1Config : ChapterConfig
{
    /// <summary>
    /// Sum of two sequence durations; it lengthens the loop and becomes the clock time once the
    /// intro ends.
    /// </summary>
    float callToActionDuration;

    protected override void Init()
    {
    	base.Init();
        // Action Bindings

        ActionManager.Instance.RecordHandler.AddListener(Chapter1RecordHandler);
        ActionManager.Instance.ListenHandler.AddListener(RecordManager.Instance.ListenHandler);
        ActionManager.Instance.UploadHandler.AddListener(UploadManager.Instance.UploadHandler);
        ActionManager.Instance.ForwardHandler.AddListener(TimeLoopManager.Instance.Forward);
        ActionManager.Instance.TuneLeftHandler.AddListener(TunerManager.Instance.TuneLeft);
        ActionManager.Instance.TuneRightHandler.AddListener(TunerManager.Instance.TuneRight);
        ActionManager.Instance.PauseHandler.AddListener(TimeLoopManager.Instance.PauseGame);
        ActionManager.Instance.ResumeHandler.AddListener(TimeLoopManager.Instance.ResumeGame);
        
        // Stations

        StationManager.Instance.ClearStations();

        Station popStation    = StationManager.Instance.AddStation("87434566", "1", 91.5f, false, null);
        Station mindfulStation = StationManager.Instance.AddStation("96967616", "2", 85.3f, false, null);
        Station talkStation   = StationManager.Instance.AddStation("24409472", "3", 100.1f, false, null);
        Station blockadeStation = StationManager.Instance.AddStation("47812230", "5", 105.9f, false, null);

        // Each audiomatic station sits on a regular station's frequency and reuses that station's
        // static data.
        Station introAudiomaticStation = StationManager.Instance.AddStation("42887376", "intro1", 85.3f, true, mindfulStation.staticData);
        Station outroAudiomaticStation = StationManager.Instance.AddStation("72431914", "outro1", 105.9f, true, blockadeStation.staticData);

        // Only the four regular frequencies are tuner stops; the two audiomatic stations share two
        // of them.
        TunerManager.Instance.tunerStops = new float[] 
        {
            85.3f,
            91.5f,
            100.1f,
            105.9f
        };

        introAudiomaticStation.OnExit.AddListener(Chapter1ExitIntro);
        outroAudiomaticStation.OnExit.AddListener(Chapter1ExitOutro);
        talkStation.OnEnter.AddListener(Chapter1EnterTalkRadio);
        popStation.OnEnter.AddListener(Chapter1EnterPopRadio);

        callToActionDuration = SequenceManager.Instance.Get("19081826").duration + 
                               SequenceManager.Instance.Get("53273069").duration;
        // E.g. sequences of 12 s and 8 s give a 200 s loop; the intro exit then sets the clock to
        // 20 s, which leaves 180 s.
        TimeLoopManager.Instance.loopDuration = 180f + callToActionDuration; // 3 minutes

        RegisterBedTriggers();
        RegisterHintTriggers();

        // For the "De" audio locale the length becomes a fixed 172.5 s without the call-to-action
        // sum, and it is set after the bed and hint triggers are registered.
        if(LocalizationManager.Instance.CurrentAudioLocale =="De")
        {
        	TimeLoopManager.Instance.loopDuration=172.5f;
        }
       
        IntroTransitionScreen(()=>
        	{
	        	TimeLoopManager.Instance.ResumeClock();
	            StationManager.Instance.OnAssetsLoaded();
	            StationManager.Instance.ResetOffsets();
	            StartAudiomatic(introAudiomaticStation);
	            // Pausing stays blocked until the transition has finished and the intro audiomatic
	            // is playing.
	            ActionManager.Instance.preventPause = false;
	        }
        	);
        PostInit();
    }

    public override void Cleanup()
    {
        // Each RemoveListener must pass the same delegate Init added, so any binding added to Init
        // needs a matching line here.
        ActionManager.Instance.RecordHandler.RemoveListener(Chapter1RecordHandler);
        ActionManager.Instance.ListenHandler.RemoveListener(RecordManager.Instance.ListenHandler);
        ActionManager.Instance.UploadHandler.RemoveListener(UploadManager.Instance.UploadHandler);
        ActionManager.Instance.ForwardHandler.RemoveListener(TimeLoopManager.Instance.Forward);
        ActionManager.Instance.TuneLeftHandler.RemoveListener(TunerManager.Instance.TuneLeft);
        ActionManager.Instance.TuneRightHandler.RemoveListener(TunerManager.Instance.TuneRight);
        ActionManager.Instance.PauseHandler.RemoveListener(TimeLoopManager.Instance.PauseGame);
        ActionManager.Instance.ResumeHandler.RemoveListener(TimeLoopManager.Instance.ResumeGame);
		
		StationManager.Instance.ClearStations();
        ChapterManager.Instance.UnloadChapter("Chapter1Scene");
    }

    // Scripted Behaviors \/ \/ \/ \/ \/ \/

    // --- Game Flow --
    public void Chapter1ExitIntro(Sequence sequence)
    {
        if (sequence.id == "67500170")
        {
            TimeLoopManager.Instance.currentTime = callToActionDuration;
            StationManager.Instance.ResetOffsets();
            StationManager.Instance.PlayAllNonAudiomatics();
            // Tunes to the station registered with id "2" in Init.
            TunerManager.Instance.ForceStation(StationManager.Instance.stations.Find(s => s.id == "2"));
            ActionManager.Instance.EnableAction(ActionManager.ActionType.All, true);
        }
    }

    public void Chapter1ExitOutro(Sequence sequence)
    {
        if (sequence.id == "3876111")
        {
            AchievementManager.Instance.Unlock("chapter1completed");

            OutroTransitionScreen(()=>
            	{
            		ChapterManager.Instance.LaunchChapter(nextChapterName, false);
            	}
            );
        }
    }

    public void Chapter1EnterTalkRadio(Sequence sequence)
    {
        // The achievement needs the player to be tuned to the sequence's program, while the
        // variable below is set whether or not they are listening.
        if (TunerManager.Instance.TunedInto(sequence.program_id))
        {
            if (sequence.id == "20827723" || sequence.id == "33796351" || sequence.id == "33171798")
            {
                AchievementManager.Instance.Unlock("chapter1anone");
            }
        }
        if(sequence.id== "79920825")
        {
        	VariableManager.Instance.Set("Early interruption","true");
        }
    }

    public void Chapter1EnterPopRadio(Sequence sequence)
    {
        if (TunerManager.Instance.TunedInto(sequence.program_id))
        {
            if (sequence.id == "84667969")
            {
                AchievementManager.Instance.Unlock("chapter1flu");
            }
        }
    }

    public void Chapter1RecordHandler()
    {
        // currentSequence is read without a null check, so a current station is expected to always
        // have one; any other press falls through to normal recording.
        if (TunerManager.Instance.currentStation != null && TunerManager.Instance.currentStation.currentSequence.title == "Unlock opportunity")
        {
            StartAudiomatic(StationManager.Instance.stations.Find(s => s.id == "outro1"));
        }
        else
        {
            RecordManager.Instance.RecordHandler();
        }
    }
}
