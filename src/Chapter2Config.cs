/*
 * Sets up the second chapter. It binds player actions, rebuilds six regular stations plus an outro
 * audiomatic, gives three message flags default values and hooks sequence-enter handlers. After
 * the intro transition all regular stations start together, with the tuner on the pirate station
 * and every action enabled. Entering certain sequences sets the message flags whether or not the
 * player is tuned in, while the shared "chapter2bark" achievement unlocks only for sequences heard
 * while tuned to their program. Hearing a chosen news sequence starts the outro, whose final
 * sequence unlocks completion and launches the next chapter.
 */
using UnityEngine;

public class Chapter2Config : ChapterConfig
{
    protected override void Init()
    {
    	base.Init();
        // Unlike chapter one, recording is bound straight to RecordManager with no scripted
        // intercept.
        ActionManager.Instance.RecordHandler.AddListener(RecordManager.Instance.RecordHandler);
        ActionManager.Instance.ListenHandler.AddListener(RecordManager.Instance.ListenHandler);
        ActionManager.Instance.UploadHandler.AddListener(UploadManager.Instance.UploadHandler);
        ActionManager.Instance.ForwardHandler.AddListener(TimeLoopManager.Instance.Forward);
        ActionManager.Instance.TuneLeftHandler.AddListener(TunerManager.Instance.TuneLeft);
        ActionManager.Instance.TuneRightHandler.AddListener(TunerManager.Instance.TuneRight);
        ActionManager.Instance.PauseHandler.AddListener(TimeLoopManager.Instance.PauseGame);
        ActionManager.Instance.ResumeHandler.AddListener(TimeLoopManager.Instance.ResumeGame);


        StationManager.Instance.ClearStations();

        Station newsStation = StationManager.Instance.AddStation("44887842", "2", 85.3f, false, null);
        Station popStation = StationManager.Instance.AddStation("56744567", "1", 91.5f, false, null);
        Station campusStation = StationManager.Instance.AddStation("45392293", "4", 95.7f, false, null);
        Station talkStation = StationManager.Instance.AddStation("79938354", "3", 100.1f, false, null);
        Station pirateStation = StationManager.Instance.AddStation("97131789", "5", 105.9f, false, null);
        Station pickupStation = StationManager.Instance.AddStation("28796810", "6", 110.1f, false, null);
        
        // Each flag is written as "false" only when it is unset, so any value already present is
        // kept.
        if(!VariableManager.Instance.IsSet("collegeMessageAlreadyTriggered"))
        {
        	VariableManager.Instance.Set("collegeMessageAlreadyTriggered","false");
        }

        if(!VariableManager.Instance.IsSet("pirateMessageAlreadyTriggered"))
        {
        	VariableManager.Instance.Set("pirateMessageAlreadyTriggered","false");
        }

        if(!VariableManager.Instance.IsSet("talkMessageAlreadyTriggered"))
        {
        	VariableManager.Instance.Set("talkMessageAlreadyTriggered","false");
        }

        // The outro shares the pirate station's frequency but takes its static data from the news
        // station.
        Station outroAudiomaticStation = StationManager.Instance.AddStation("82350692", "outro1", 105.9f, true, newsStation.staticData); // setting audiomatic jingle

        talkStation.OnEnter.AddListener(Chapter2EnterTalkRadio);
        campusStation.OnEnter.AddListener(Chapter2EnterCampusRadio);
        popStation.OnEnter.AddListener(Chapter2EnterPopRadio);
        pirateStation.OnEnter.AddListener(Chapter2EnterPirateStation);
        pickupStation.OnEnter.AddListener(Chapter2EnterPickupStation);
        newsStation.OnEnter.AddListener(Chapter2EnterNewsStation);

        outroAudiomaticStation.OnExit.AddListener(Chapter2ExitOutro);

        RegisterBedTriggers();
        RegisterHintTriggers();

        // loopDuration is assigned here only for the "De" audio locale; other locales keep
        // whatever value it already holds.
        if(LocalizationManager.Instance.CurrentAudioLocale =="De")
        {
        	TimeLoopManager.Instance.loopDuration = 174.5f;
        }

        IntroTransitionScreen(()=>
        	{
	        	TimeLoopManager.Instance.ResumeClock();
	            StationManager.Instance.OnAssetsLoaded();

	            StationManager.Instance.ResetOffsets();
	            // There is no intro audiomatic in this chapter, so starting the clock, playing the
	            // stations and unlocking the actions all happen in this one callback.
	            StationManager.Instance.PlayAllNonAudiomatics(); // force all the non-audiomatics to start from the beginning
	            TunerManager.Instance.ForceStation(pirateStation);
	            ActionManager.Instance.preventPause = false;
	            ActionManager.Instance.EnableAction(ActionManager.ActionType.All, true);
	        }
        	);
        PostInit();
    }

    public override void Cleanup()
    {
        // Must remove the same delegates Init added, including RecordManager's record handler.
        ActionManager.Instance.RecordHandler.RemoveListener(RecordManager.Instance.RecordHandler);
        ActionManager.Instance.ListenHandler.RemoveListener(RecordManager.Instance.ListenHandler);
        ActionManager.Instance.UploadHandler.RemoveListener(UploadManager.Instance.UploadHandler);
        ActionManager.Instance.ForwardHandler.RemoveListener(TimeLoopManager.Instance.Forward);
        ActionManager.Instance.TuneLeftHandler.RemoveListener(TunerManager.Instance.TuneLeft);
        ActionManager.Instance.TuneRightHandler.RemoveListener(TunerManager.Instance.TuneRight);
        ActionManager.Instance.PauseHandler.RemoveListener(TimeLoopManager.Instance.PauseGame);
        ActionManager.Instance.ResumeHandler.RemoveListener(TimeLoopManager.Instance.ResumeGame);
		
		StationManager.Instance.ClearStations();
		ChapterManager.Instance.UnloadChapter("Chapter2Scene");
    }

    // Scripted Behaviors \/ \/ \/ \/ \/ \/

    // -- Achievements -- //

    public void Chapter2EnterTalkRadio(Sequence sequence)
    {
        // Set on entering this talk-station sequence whether or not the player is tuned in.
        if(sequence.id== "34472487")
        {
        	VariableManager.Instance.Set("collegeMessageAlreadyTriggered","true");
        }
    }

    public void Chapter2EnterCampusRadio(Sequence sequence)
    {
        // Either of two sequences unlocks the shared achievement, but only if the player is tuned
        // to the program when the sequence starts.
        if (TunerManager.Instance.TunedInto(sequence.program_id))
        {
            if (sequence.id == "94306648"||sequence.id == "30858238")
            {
                AchievementManager.Instance.Unlock("chapter2bark");
            }
        }
         // This flag is set outside the tuning check, so it is set even when the player is tuned
         // elsewhere.
         if(sequence.id== "6181653")
        {
        	VariableManager.Instance.Set("pirateMessageAlreadyTriggered","true");
        }
    }

    public void Chapter2EnterPopRadio(Sequence sequence)
    {
        if (TunerManager.Instance.TunedInto(sequence.program_id))
        {
            if (sequence.id == "95508259")
            {
                AchievementManager.Instance.Unlock("chapter2bark");
            }
        }
        // Same pattern: the flag is set regardless of tuning.
        if(sequence.id== "78264407")
        {
        	VariableManager.Instance.Set("talkMessageAlreadyTriggered","true");
        }
    }

    public void Chapter2EnterNewsStation(Sequence sequence)
    {
        // The outro starts only if the player is tuned to the news program as this sequence
        // begins; if they are tuned elsewhere it does not start.
        if (TunerManager.Instance.TunedInto(sequence.program_id))
        {
            if (sequence.id == "42486711")
            {
                StartAudiomatic(StationManager.Instance.stations.Find(s => s.id == "outro1"));
            }
        }
    }

    public void Chapter2EnterPirateStation(Sequence sequence)
    {
        if (TunerManager.Instance.TunedInto(sequence.program_id))
        {
            // Counts toward the same achievement as the campus, pop and pickup stations.
            if (sequence.id == "25841281" || sequence.id=="34603721")
            {
                AchievementManager.Instance.Unlock("chapter2bark");
            }
        }
    }

    public void Chapter2EnterPickupStation(Sequence sequence)
    {
        if (TunerManager.Instance.TunedInto(sequence.program_id))
        {
            if (sequence.id == "59722701"|| sequence.id == "88844751")
            {
                AchievementManager.Instance.Unlock("chapter2bark");
            }
        }
    }

    public void Chapter2ExitOutro(Sequence sequence)
    {
        // Only this sequence ends the chapter; other sequences leaving the outro station do
        // nothing here.
        if (sequence.id == "32339716")
        {
            AchievementManager.Instance.Unlock("chapter2completed");

            OutroTransitionScreen(()=>
            	{
            		ChapterManager.Instance.LaunchChapter(nextChapterName, false);
            	}
            );
        }
    }
}
