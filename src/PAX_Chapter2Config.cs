/*
 * Runs a chapter-2 demo as a guided lesson that teaches record, then tune, then upload, with one
 * learning flag on at a time. Each lesson starts when a given sequence is entered: the loop
 * manager's running flag is cleared, one action is enabled, and a hint animation plays after a
 * delay. The player's matching action stops the pending hint coroutine and hides the hint, and the
 * done callback or tune handler clears the flag and turns on the next one. After the upload, time
 * skips ahead and every action opens. Cleanup removes the ten action and manager listeners Init
 * added, clears the stations and unloads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PAX_Chapter2Config : ChapterConfig
{
	public bool learningTuner;
	/// <summary>
	/// Only record starts true; tuner and upload are switched on in turn as earlier lessons finish.
	/// </summary>
	public bool learningRecord = true;
	public bool learningUpload;

	public Animator tutorialAnimator;
	/// <summary>
	/// Holds the pending hint coroutine, so that a handler can stop it before the hint appears once
	/// the player has already acted.
	/// </summary>
	public Coroutine currentCoroutine = null;

	protected override void Init()
	{
		base.Init();

		ActionManager.Instance.ListenHandler.AddListener (RecordManager.Instance.ListenHandler);
		ActionManager.Instance.ForwardHandler.AddListener(TimeLoopManager.Instance.Forward);
		ActionManager.Instance.PauseHandler.AddListener(TimeLoopManager.Instance.PauseGame);
		ActionManager.Instance.ResumeHandler.AddListener(TimeLoopManager.Instance.ResumeGame);

		ActionManager.Instance.RecordHandler.AddListener(PAX_Chapter2RecordHandler);
		ActionManager.Instance.UploadHandler.AddListener(PAX_Chapter2UploadHandler);

		RecordManager.Instance.OnRecordingDone.AddListener(PAX_Chapter2RecordingDone);

		ActionManager.Instance.TuneLeftHandler.AddListener(PAX_Chapter2TuneLeft);
		ActionManager.Instance.TuneRightHandler.AddListener(PAX_Chapter2TuneRight);

		UploadManager.Instance.OnUploadingDone.AddListener(PAX_Chapter2UploadingDone);

		// Drops any stations left from before, so that only this chapter's set exists.
		StationManager.Instance.ClearStations ();

		Station newsStation = StationManager.Instance.AddStation("44887842", "2", 85.3f);
		Station popStation = StationManager.Instance.AddStation("56744567", "1", 91.5f);
		Station campusStation = StationManager.Instance.AddStation("45392293", "4", 95.7f);
		Station talkStation = StationManager.Instance.AddStation("79938354", "3", 100.1f);
		Station pirateStation = StationManager.Instance.AddStation("97131789", "5", 105.9f);
		StationManager.Instance.AddStation("28796810", "6", 110.1f);

		// Each flag is seeded with "false" only when unset, so a value that is already set
		// survives Init.
		if (!VariableManager.Instance.IsSet("collegeMessageAlreadyTriggered"))
		{
			VariableManager.Instance.Set("collegeMessageAlreadyTriggered", "false");
		}

		if (!VariableManager.Instance.IsSet("pirateMessageAlreadyTriggered"))
		{
			VariableManager.Instance.Set("pirateMessageAlreadyTriggered", "false");
		}

		if (!VariableManager.Instance.IsSet("talkMessageAlreadyTriggered"))
		{
			VariableManager.Instance.Set("talkMessageAlreadyTriggered", "false");
		}

		// Shares pirateStation's 105.9 frequency and reuses newsStation's staticData.
		Station outroStation = StationManager.Instance.AddStation("82350692", "outro1", 105.9f, true, newsStation.staticData);

		talkStation.OnEnter.AddListener(Chapter2EnterTalkRadio);
		campusStation.OnEnter.AddListener(Chapter2EnterCampusRadio);
		popStation.OnEnter.AddListener(Chapter2EnterPopRadio);
		pirateStation.OnEnter.AddListener(PAX_Chapter2EnterPirateStation);

		tutorialAnimator.gameObject.SetActive(false);

		newsStation.OnEnter.AddListener(Chapter2EnterNewsStation);

		outroStation.OnExit.AddListener(Chapter2ExitOutro);

		RegisterBedTriggers();
		RegisterHintTriggers();

		// With the "De" audio locale the loop length becomes 174.5 seconds; otherwise the value
		// TimeLoopManager already holds is kept.
		if (LocalizationManager.Instance.CurrentAudioLocale == "De")
		{
			TimeLoopManager.Instance.loopDuration = 174.5f;
		}

		// The clock resumes and stations start only when the intro transition calls back.
		IntroTransitionScreen(() => {
			TimeLoopManager.Instance.ResumeClock();
			StationManager.Instance.OnAssetsLoaded();
			StationManager.Instance.ResetOffsets();
			StationManager.Instance.PlayAllNonAudiomatics();

			// Starts the player on pirateStation, where the record and tuner lessons are
			// triggered.
			TunerManager.Instance.ForceStation(pirateStation);

			ActionManager.Instance.preventPause = false;

			// Everything is disabled; each lesson enables only its own action.
			ActionManager.Instance.DisableAction(ActionManager.ActionType.All, true);
		});

		PostInit();
	}

	public override void Cleanup()
	{
		ActionManager.Instance.RecordHandler.RemoveListener (PAX_Chapter2RecordHandler);
		ActionManager.Instance.ListenHandler.RemoveListener (RecordManager.Instance.ListenHandler);
		ActionManager.Instance.UploadHandler.RemoveListener (PAX_Chapter2UploadHandler);
		ActionManager.Instance.ForwardHandler.RemoveListener (TimeLoopManager.Instance.Forward);
		RecordManager.Instance.OnRecordingDone.RemoveListener(PAX_Chapter2RecordingDone);
		UploadManager.Instance.OnUploadingDone.RemoveListener(PAX_Chapter2UploadingDone);

		ActionManager.Instance.TuneLeftHandler.RemoveListener(PAX_Chapter2TuneLeft);
		ActionManager.Instance.TuneRightHandler.RemoveListener(PAX_Chapter2TuneRight);
		ActionManager.Instance.PauseHandler.RemoveListener(TimeLoopManager.Instance.PauseGame);
		ActionManager.Instance.ResumeHandler.RemoveListener(TimeLoopManager.Instance.ResumeGame);

		StationManager.Instance.ClearStations ();

		ChapterManager.Instance.UnloadChapter("PAX_Chapter2Scene");
	}

	public void Chapter2EnterTalkRadio(Sequence sequence)
	{
		// Only runs once a tune step has set learningUpload; the hint waits the sequence's full
		// duration.
		if (sequence.id == "1559701" && learningUpload)
		{
			ActionManager.Instance.EnableAction (ActionManager.ActionType.Upload, true);

			// Cleared here and set back by a tune in the tuner lesson or by
			// PAX_Chapter2UploadingDone.
			TimeLoopManager.Instance.running = false;
			currentCoroutine = StartCoroutine(PAX_AnimateAction(sequence.duration, "UploadAction"));
		}

		if (sequence.id == "34472487")
		{
			VariableManager.Instance.Set("collegeMessageAlreadyTriggered", "true");
		}
	}

	public void Chapter2EnterCampusRadio(Sequence sequence)
	{
		if (sequence.id == "6181653")
		{
			VariableManager.Instance.Set("pirateMessageAlreadyTriggered", "true");
		}
	}

	public void Chapter2EnterPopRadio(Sequence sequence)
	{
		if (sequence.id == "78264407")
		{
			VariableManager.Instance.Set("talkMessageAlreadyTriggered", "true");
		}
	}

	public void Chapter2EnterNewsStation(Sequence sequence)
	{
		if (sequence.id == "42486711")
		{
			// Finds the outro station by its id "outro1" and starts it through StartAudiomatic.
			StartAudiomatic(StationManager.Instance.stations.Find(s => s.id == "outro1"));
		}
	}

	public void PAX_Chapter2EnterPirateStation(Sequence sequence)
	{
		if (sequence.id == "48230152" && learningRecord)
		{
			ActionManager.Instance.EnableAction (ActionManager.ActionType.Record, true);

			TimeLoopManager.Instance.running = false;
			currentCoroutine = StartCoroutine(PAX_AnimateAction(sequence.duration, "RecordAction"));
		}

		if (sequence.id == "414478" && learningTuner)
		{
			ActionManager.Instance.EnableAction(ActionManager.ActionType.Tuner, true);

			TimeLoopManager.Instance.running = false;
			// Unlike the other hints, the tuner hint uses a fixed one-second delay.
			currentCoroutine = StartCoroutine(PAX_AnimateAction(1f, "TunerAction"));
		}
	}

	public void PAX_Chapter2RecordHandler()
	{
		// During the record lesson, pressing record cancels a pending hint and hides a shown one;
		// the recording itself always goes on to RecordManager.
		if (learningRecord)
		{
			if (currentCoroutine != null)
			{
				StopCoroutine(currentCoroutine);
				currentCoroutine = null;
			}

			tutorialAnimator.gameObject.SetActive(false);
		}
		RecordManager.Instance.RecordHandler();
	}

	public void PAX_Chapter2RecordingDone()
	{
		if (learningRecord)
		{
			// Clearing the flag makes this block run once; later recordings skip it.
			learningRecord = false;
			ActionManager.Instance.DisableAction (ActionManager.ActionType.Record, true);
			learningTuner = true;
		}
	}

	public void PAX_Chapter2TuneLeft()
	{
		// The first tune in either direction ends the tuner lesson, restarts time, starts the
		// upload lesson and disables the tuner. Later tunes just move the tuner.
		// PAX_Chapter2TuneRight mirrors this.
		if (learningTuner)
		{
			learningTuner = false;
			learningUpload = true;
			TimeLoopManager.Instance.running = true;

			TunerManager.Instance.TuneLeft();

			if (currentCoroutine != null)
			{
				StopCoroutine(currentCoroutine);
				currentCoroutine = null;
			}

			tutorialAnimator.gameObject.SetActive(false);

			ActionManager.Instance.DisableAction(ActionManager.ActionType.Tuner, true);
		}
		else
		{
			TunerManager.Instance.TuneLeft();
		}
	}

	public void PAX_Chapter2TuneRight()
	{
		if (learningTuner)
		{
			learningTuner = false;
			learningUpload = true;
			TimeLoopManager.Instance.running = true;

			TunerManager.Instance.TuneRight();

			if (currentCoroutine != null)
			{
				StopCoroutine(currentCoroutine);
				currentCoroutine = null;
			}

			tutorialAnimator.gameObject.SetActive(false);

			ActionManager.Instance.DisableAction(ActionManager.ActionType.Tuner, true);
		}
		else
		{
			TunerManager.Instance.TuneRight();
		}
	}

	public void PAX_Chapter2UploadHandler()
	{
		if (learningUpload)
		{
			if (currentCoroutine != null)
			{
				StopCoroutine(currentCoroutine);
				currentCoroutine = null;
			}

			tutorialAnimator.gameObject.SetActive(false);
		}
		UploadManager.Instance.UploadHandler();
	}

	public void PAX_Chapter2UploadingDone()
	{
		if (learningUpload)
		{
			learningUpload = false;
			TimeLoopManager.Instance.running = true;
			// Skips ahead by whatever TimeRemaining reports for the station tuned at that moment.
			TimeLoopManager.Instance.Skip(TunerManager.Instance.currentStation.TimeRemaining());

			ActionManager.Instance.EnableAction (ActionManager.ActionType.All, true);
		}
	}

	/// <summary>
	/// WaitForSeconds counts scaled time. The animator object is activated before Play so that the
	/// clip can run.
	/// </summary>
	public IEnumerator PAX_AnimateAction(float delay, string clip)
	{
		yield return new WaitForSeconds(delay);

		tutorialAnimator.gameObject.SetActive(true);
		tutorialAnimator.Play(clip);
	}

	public void Chapter2ExitOutro(Sequence sequence)
	{
		// Only leaving this outro sequence leads to the outro transition and then the demo ending.
		if (sequence.id == "32339716")
		{
			OutroTransitionScreen(() => {
				PAX_DemoMenu.Instance.ShowEnding();
			});
		}
	}
}
