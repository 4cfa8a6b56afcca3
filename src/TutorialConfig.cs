/*
 * Runs the interactive tutorial on two stations, at 93 and 106, with the tuner limited to those
 * two stops. Sequence titles and ids serve as the script. CheckStep enables or disables actions as
 * each sequence is entered. The action handlers and done callbacks jump stations to a following
 * sequence once the player does what the current loop waits for. Every jump first sets the loop
 * clock to zero and zeroes the played offset of each station it moves. Init turns looping off with
 * an effectively endless loop; Cleanup restores a 180-second loop and looping.
 */
using UnityEngine;
using UnityEngine.Events;

public class TutorialConfig : ChapterConfig
{
	private Station tutorialStation1;
	private Station tutorialStation2;

	/// <summary>
	/// Set when the two filler sequences are fast-forwarded and reset at "Fast-forward Loop Start";
	/// both must be set before the forward on 18216852 jumps station2.
	/// </summary>
	private bool filler1Skipped;
	private bool filler2Skipped;

	protected override void Init()
	{
        base.Init ();

		ActionManager.Instance.ListenHandler.AddListener(TutorialListenHandler);
        ActionManager.Instance.ResumeHandler.AddListener(TimeLoopManager.Instance.ResumeGame);
        ActionManager.Instance.UploadHandler.AddListener (TutorialUploadHandler);

		ActionManager.Instance.TuneLeftHandler.AddListener(TutorialTuneLeftHandler);
		ActionManager.Instance.TuneRightHandler.AddListener(TutorialTuneRightHandler);
		ActionManager.Instance.ForwardHandler.AddListener(TutorialForwardHandler);

		RecordManager.Instance.OnRecordingDone.AddListener(TutorialRecordingDone);
		RecordManager.Instance.OnListeningDone.AddListener(TutorialListeningDone);
		UploadManager.Instance.OnUploadingDone.AddListener(TutorialUploadingDone);

		ActionManager.Instance.RecordHandler.AddListener (TutorialRecordHandler);

		ActionManager.Instance.PauseHandler.AddListener(TutorialPauseHandler);

		// Physical is stored as "custom", and any scheme other than Gestures or Physical as
		// "buttons".
		if (ActionManager.Instance.currentControlScheme == ActionManager.ControlScheme.Gestures)
		{
			VariableManager.Instance.Set("control scheme", "gestures");
		}
		else if (ActionManager.Instance.currentControlScheme == ActionManager.ControlScheme.Physical)
		{
			VariableManager.Instance.Set("control scheme", "custom");
		}
		else
		{
			VariableManager.Instance.Set("control scheme", "buttons");
		}

		// float.MaxValue together with looping off keeps the loop from wrapping during the
		// tutorial.
		TimeLoopManager.Instance.loopDuration = float.MaxValue;
		TimeLoopManager.Instance.loopingEnabled = false;
		ActionManager.Instance.DisableAction(ActionManager.ActionType.All);
		ActionManager.Instance.EnableAction(ActionManager.ActionType.All, false);

		// The tuner stops match the two station frequencies, so tuning can only move between them.
		TunerManager.Instance.tunerStops = new float[2] { 93f, 106f };

		tutorialStation1 = StationManager.Instance.AddStation("42379000", "tuto1", 93f);
		tutorialStation2 = StationManager.Instance.AddStation("17909917", "tuto2", 106f);

		TunerManager.Instance.ForceStation(tutorialStation1);

		tutorialStation1.OnEnter.AddListener(CheckStep);
		tutorialStation2.OnEnter.AddListener(CheckStep);

		// Station1's bed audio follows its entered sequences; see TutorialStation1BedTriggers.
		tutorialStation1.OnEnter.AddListener(TutorialStation1BedTriggers);

		TimeLoopManager.Instance.ResumeClock();
		StationManager.Instance.OnAssetsLoaded();
		StationManager.Instance.ResetOffsets();

		StationManager.Instance.PlayAll();

		ActionManager.Instance.preventPause = false;
	}

	public override void Cleanup()
	{
        ActionManager.Instance.ListenHandler.RemoveListener(TutorialListenHandler);
        ActionManager.Instance.ResumeHandler.RemoveListener(TimeLoopManager.Instance.ResumeGame);
        ActionManager.Instance.UploadHandler.RemoveListener (TutorialUploadHandler);

		ActionManager.Instance.TuneLeftHandler.RemoveListener(TutorialTuneLeftHandler);
		ActionManager.Instance.TuneRightHandler.RemoveListener(TutorialTuneRightHandler);
		ActionManager.Instance.ForwardHandler.RemoveListener(TutorialForwardHandler);


		RecordManager.Instance.OnRecordingDone.RemoveListener(TutorialRecordingDone);
		RecordManager.Instance.OnListeningDone.RemoveListener(TutorialListeningDone);
		UploadManager.Instance.OnUploadingDone.RemoveListener(TutorialUploadingDone);

		ActionManager.Instance.RecordHandler.RemoveListener (TutorialRecordHandler);

		ActionManager.Instance.PauseHandler.RemoveListener(TutorialPauseHandler);

		StationManager.Instance.ClearStations ();

		TimeLoopManager.Instance.loopDuration = 180f;
		TimeLoopManager.Instance.loopingEnabled = true;

		ChapterManager.Instance.UnloadChapter("TutorialScene");
	}

	public void EndTutorial()
	{
		AchievementManager.Instance.Unlock ("tutorialcompleted");
		// The achievement unlocks before the next chapter, named in the base config, is launched.
		ChapterManager.Instance.LaunchChapter(nextChapterName, false);
	}

	/// <summary>
	/// Listens on both stations. Titles are matched first, and ids for two cases; only the first
	/// match acts.
	/// </summary>
	public void CheckStep(Sequence sequence)
	{
		if (sequence.title == "Skip Tutorial")
		{
			TimeLoopManager.Instance.currentTime = 0f;
			tutorialStation1.playedOffset = 0f;
			tutorialStation1.JumpToSequence(SequenceManager.Instance.Get("74866393"));
		}

		else if (sequence.title == "Open Menu")
		{
			// Entering "Open Menu" does nothing here; TutorialPauseHandler handles that step.
			return;
		}

		else if (sequence.title == "Switch Station")
		{
			ActionManager.Instance.EnableAction(ActionManager.ActionType.Tuner);
		}

		else if (sequence.title == "Fast-forward")
		{
			ActionManager.Instance.EnableAction(ActionManager.ActionType.Forward);
		}

		else if (sequence.title == "Fast-forward Loop Start")
		{
			// Both fillers must be skipped again after each pass through this sequence.
			filler1Skipped = false;
			filler2Skipped = false;
		}

		else if (sequence.id == "98282955")
		{
			// Forward is disabled on 98282955, the target of the filler jump, and enabled again on
			// 54116653.
			ActionManager.Instance.DisableAction(ActionManager.ActionType.Forward);
		}

		else if (sequence.id == "54116653")
		{
			ActionManager.Instance.EnableAction(ActionManager.ActionType.Forward);
		}

		else if (sequence.title == "Listen Loop")
		{
			ActionManager.Instance.EnableAction(ActionManager.ActionType.Listen);
		}
		else if (sequence.title == "Upload Loop")
		{
			ActionManager.Instance.EnableAction(ActionManager.ActionType.Upload);
		}

		else if (sequence.title == "Audiomatic Start")
		{
			// Start and End disable everything, and Loop reopens it; station1 stays marked
			// audiomatic until "Ending".
			ActionManager.Instance.DisableAction(ActionManager.ActionType.All);
			tutorialStation1.audiomatic = true;
		}

		else if (sequence.title == "Audiomatic Loop")
		{
			ActionManager.Instance.EnableAction(ActionManager.ActionType.All);
		}

		else if (sequence.title == "Audiomatic End")
		{
			ActionManager.Instance.DisableAction(ActionManager.ActionType.All);
		}

		else if (sequence.title == "Ending")
		{
			// CheckStep also hears station2, so "Ending" only acts when it belongs to station1.
			if (sequence.program_id == tutorialStation1.id)
			{
				ActionManager.Instance.EnableAction(ActionManager.ActionType.All);
				tutorialStation1.audiomatic = false;
			}
		}

		else if (sequence.title == "Ending Trigger")
		{
			EndTutorial();
		}
	}

	/// <summary>
	/// While station1 is in "Audiomatic Loop", any forward, listen, record, upload or tune press is
	/// taken over: both stations jump ahead, it returns true, and the caller returns without doing
	/// its own action.
	/// </summary>
	public bool CheckDoSomething()
	{
		if (tutorialStation1.currentSequence.title == "Audiomatic Loop")
        {
			TimeLoopManager.Instance.currentTime = 0f;
			tutorialStation1.playedOffset = 0f;
			tutorialStation2.playedOffset = 0f;
			tutorialStation1.JumpToSequence(SequenceManager.Instance.Get("91356484"));
			tutorialStation2.JumpToSequence(SequenceManager.Instance.Get("11472542"));
			return true;
        }
		return false;
	}

	public void TutorialPauseHandler()
	{
		Station station = TunerManager.Instance.currentStation;
		if (station != null)
		{
			// Pausing in any of the three "Open Menu" sequences of the tuned station jumps
			// station1 to the same sequence; the game pauses in every case.
			switch(station.currentSequence.title)
			{
				case "Open Menu":
					TimeLoopManager.Instance.currentTime = 0f;
					tutorialStation1.playedOffset = 0f;
					tutorialStation1.JumpToSequence(SequenceManager.Instance.Get("28676921"));
					break;
				case "Open Menu Loop 1":
					TimeLoopManager.Instance.currentTime = 0f;
					tutorialStation1.playedOffset = 0f;
					tutorialStation1.JumpToSequence(SequenceManager.Instance.Get("28676921"));
					break;
				case "Open Menu Loop 2":
					TimeLoopManager.Instance.currentTime = 0f;
					tutorialStation1.playedOffset = 0f;
					tutorialStation1.JumpToSequence(SequenceManager.Instance.Get("28676921"));
					break;
			}
		}
		TimeLoopManager.Instance.PauseGame();
	}

	public void TutorialForwardHandler()
	{
		if(CheckDoSomething())
		{
			return;
		}

		Station station = TunerManager.Instance.currentStation;
		if (station != null)
		{
			Sequence current_seq = station.currentSequence;
			switch(current_seq.title)
			{
				// Forward is not called on this path, so the forward sound and latestFastForward
				// are set here before the tutorial ends.
				case "Skip Tutorial":
					SFXManager.Instance.Play("forward");
					TimeLoopManager.Instance.latestFastForward = Time.realtimeSinceStartup;
					EndTutorial();
					return;

				default:
					// Skipping a filler sets its flag and then still fast-forwards normally.
					if (current_seq.id == "84942312")
					{
						filler1Skipped = true;
					}
					else if (current_seq.id == "56957288")
					{
						filler2Skipped = true;
					}
					else if (current_seq.id == "18216852")
					{
						// For example, fast-forward 84942312, then 56957288, then forward on
						// 18216852: station2 jumps to 98282955 instead of forwarding. If either
						// filler was not skipped, the forward is normal.
						if (filler1Skipped && filler2Skipped)
						{
							SFXManager.Instance.Play("forward");
							TimeLoopManager.Instance.latestFastForward = Time.realtimeSinceStartup;
							TimeLoopManager.Instance.currentTime = 0f;
							tutorialStation2.playedOffset = 0f;
							tutorialStation2.JumpToSequence(SequenceManager.Instance.Get("98282955"));
							return;
						}
					}
					break;
			}

		}
		TimeLoopManager.Instance.Forward();
	}

	public void TutorialListenHandler()
	{
		if (CheckDoSomething())
		{
			return;
		}
		RecordManager.Instance.ListenHandler();
	}

	public void TutorialRecordHandler()
	{
		if (CheckDoSomething())
		{
			return;
		}
		RecordManager.Instance.RecordHandler();
	}

	public void TutorialUploadHandler()
	{
		if (CheckDoSomething())
		{
			return;
		}
		// Upload is refused here while disabled; the upload manager is not called.
		if (ActionManager.Instance.ActionEnabled(ActionManager.ActionType.Upload) == false)
		{
			return;
		}
		UploadManager.Instance.UploadHandler();
	}

	public void TutorialRecordingDone()
	{
		// Finishing a recording only advances when the tuned station is in "Record Loop";
		// otherwise nothing happens.
		if(TunerManager.Instance.currentStation.currentSequence.title == "Record Loop")
		{
			TimeLoopManager.Instance.currentTime = 0f;
			tutorialStation1.playedOffset = 0f;
			tutorialStation2.playedOffset = 0f;
			tutorialStation1.JumpToSequence(SequenceManager.Instance.Get("89328208"));
			tutorialStation2.JumpToSequence(SequenceManager.Instance.Get("28636565"));
		}
	}

	public void TutorialListeningDone()
	{
		// Finishing listening advances both stations only from "Listen Loop".
		string seq_title = TunerManager.Instance.currentStation.currentSequence.title;
		if (seq_title == "Listen Loop")
		{
			TimeLoopManager.Instance.currentTime = 0f;
			tutorialStation1.playedOffset = 0f;
			tutorialStation2.playedOffset = 0f;
			tutorialStation1.JumpToSequence(SequenceManager.Instance.Get("48926615"));
			tutorialStation2.JumpToSequence(SequenceManager.Instance.Get("89825831"));
		}
	}

	public void TutorialUploadingDone()
	{
		// A finished upload counts only while tuned to station1 and in "Upload Loop".
		if (TunerManager.Instance.currentStation.id == tutorialStation1.id)
		{
			if (TunerManager.Instance.currentStation.currentSequence.title == "Upload Loop")
			{
				TimeLoopManager.Instance.currentTime = 0f;
				tutorialStation1.playedOffset = 0f;
				tutorialStation1.JumpToSequence(SequenceManager.Instance.Get("39827465"));
			}
		}
	}

	/// <summary>
	/// Reads station1's sequence whichever station is tuned. "Switch Station" and its loop both
	/// jump both stations and enable record.
	/// </summary>
	private void TutorialTunerChecks()
	{
		Sequence current_seq = tutorialStation1.currentSequence;
		switch(current_seq.title)
		{
			case "Switch Station Loop":
				TimeLoopManager.Instance.currentTime = 0f;
				tutorialStation1.playedOffset = 0f;
				tutorialStation2.playedOffset = 0f;
				tutorialStation1.JumpToSequence(SequenceManager.Instance.Get("57125126"));
				tutorialStation2.JumpToSequence(SequenceManager.Instance.Get("17909917"));
				ActionManager.Instance.EnableAction(ActionManager.ActionType.Record);
				break;
			case "Switch Station":
				TimeLoopManager.Instance.currentTime = 0f;
				tutorialStation1.playedOffset = 0f;
				tutorialStation2.playedOffset = 0f;
				tutorialStation1.JumpToSequence(SequenceManager.Instance.Get("57125126"));
				tutorialStation2.JumpToSequence(SequenceManager.Instance.Get("17909917"));
				ActionManager.Instance.EnableAction(ActionManager.ActionType.Record);
				break;
		}

	}

	public void TutorialTuneLeftHandler()
	{
		if (CheckDoSomething())
		{
			return;
		}
		if (ActionManager.Instance.ActionEnabled(ActionManager.ActionType.Tuner) == false)
		{
			return;
		}
		// The jump happens before the tuner moves, so the tune lands on stations that were just
		// repositioned.
		TutorialTunerChecks();
		TunerManager.Instance.TuneLeft();
	}

	public void TutorialTuneRightHandler()
	{
		if (CheckDoSomething())
		{
			return;
		}
		if (ActionManager.Instance.ActionEnabled(ActionManager.ActionType.Tuner) == false)
		{
			return;
		}
		// Mirrors TutorialTuneLeftHandler; only the tune direction differs.
		TutorialTunerChecks();
		TunerManager.Instance.TuneRight();
	}

	public void TutorialStation1BedTriggers(Sequence sequence)
	{
		// Looks the station up by id "tuto1" rather than by using the tutorialStation1 field.
		Station station = StationManager.Instance.stations.Find(s => s.id == "tuto1");

		// The bed starts, at offset 0, on 39827465, the sequence a finished upload jumps to, and
		// stops on 42775232.
		if (sequence.id == "39827465")
		{
			station.StartBed("GP_Audiomatic_Loop", 0f);
		}
		else if (sequence.id == "42775232")
		{
			station.StopBed();
		}
    }
}
