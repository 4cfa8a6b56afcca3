/*
 * Sets up a minimal chapter that wires each action straight to its manager, with no lesson logic.
 * It adds two stations and logs entering and leaving sequences on the first. Init starts the
 * clock, loads assets, resets offsets and then starts the second station through StartAudiomatic.
 * Cleanup removes the same eight action listeners, drops the current recording and unloads the
 * scene.
 */
using UnityEngine;
using UnityEngine.Events;

public class SampleConfig : ChapterConfig
{
	protected override void Init()
	{
        base.Init ();

        ActionManager.Instance.RecordHandler.AddListener (RecordManager.Instance.RecordHandler);
        ActionManager.Instance.ListenHandler.AddListener (RecordManager.Instance.ListenHandler);
        ActionManager.Instance.UploadHandler.AddListener (UploadManager.Instance.UploadHandler);
        ActionManager.Instance.ForwardHandler.AddListener (TimeLoopManager.Instance.Forward);

		ActionManager.Instance.TuneLeftHandler.AddListener(TunerManager.Instance.TuneLeft);
		ActionManager.Instance.TuneRightHandler.AddListener(TunerManager.Instance.TuneRight);
        ActionManager.Instance.PauseHandler.AddListener(TimeLoopManager.Instance.PauseGame);
        ActionManager.Instance.ResumeHandler.AddListener(TimeLoopManager.Instance.ResumeGame);

		// Clears earlier stations so the two added below are the only ones.
		StationManager.Instance.ClearStations ();

		Station testStation1 = StationManager.Instance.AddStation("123456789", "1", 91.5f);
		// Sits at frequency 0 and reuses testStation1's staticData; it is started by
		// StartAudiomatic rather than by tuning.
		Station testStation2 = StationManager.Instance.AddStation("987654321", "intro1", 0f, true, testStation1.staticData);

		// Only testStation1 reports enter and exit; the second station has no listeners.
		testStation1.OnEnter.AddListener(SampleEnterSequence);
		testStation1.OnExit.AddListener(SampleExitSequence);

		TimeLoopManager.Instance.ResumeClock();
		StationManager.Instance.OnAssetsLoaded();

		// Offsets are reset after assets load and before the audiomatic starts, the same order the
		// chapter-2 config uses.
		StationManager.Instance.ResetOffsets();

		StartAudiomatic(testStation2);
	}

	public void SampleEnterSequence(Sequence sequence)
	{
		Debug.Log("We have entered the sequence " + sequence.id);
	}

	public void SampleExitSequence(Sequence sequence)
	{
		Debug.Log("We have exited the sequence " + sequence.id);
	}

	public override void Cleanup()
	{
        ActionManager.Instance.RecordHandler.RemoveListener (RecordManager.Instance.RecordHandler);
        ActionManager.Instance.ListenHandler.RemoveListener (RecordManager.Instance.ListenHandler);
        ActionManager.Instance.UploadHandler.RemoveListener (UploadManager.Instance.UploadHandler);
        ActionManager.Instance.ForwardHandler.RemoveListener (TimeLoopManager.Instance.Forward);

		ActionManager.Instance.TuneLeftHandler.RemoveListener(TunerManager.Instance.TuneLeft);
		ActionManager.Instance.TuneRightHandler.RemoveListener(TunerManager.Instance.TuneRight);
        ActionManager.Instance.PauseHandler.RemoveListener(TimeLoopManager.Instance.PauseGame);
        ActionManager.Instance.ResumeHandler.RemoveListener(TimeLoopManager.Instance.ResumeGame);

		// Clears the record reference before the scene unloads.
		RecordManager.Instance.currentRecord = null;

		ChapterManager.Instance.UnloadChapter("SampleScene");
	}
}
