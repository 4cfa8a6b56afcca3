/*
 * Runs the upload action: when the tuner is on a station with a playing sequence and a record
 * exists, it plays the upload sounds, disables all actions and builds an Upload, then ends through
 * a Timeout stepped in Update that lasts the rest of the sequence. With a second or less left, the
 * upload waits for the station's next OnEnter and uses the entered sequence's duration instead.
 * Uploads are appended to the list and saved when the timeout starts, not when it ends. Pause
 * freezes the timeout and the loop sound, and StopUploadImmediate, called by TimeLoopManager
 * before a loop, ends an upload at once.
 */
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;
using System.Collections.Generic;

public class UploadManager : MonoBehaviour {
    private static UploadManager instance;

    /// <summary>
    /// Built at the press and appended only once the timeout starts, so a still-pending upload is
    /// not in uploads yet.
    /// </summary>
    private Upload currentPendingUpload;
    /// <summary>
    /// Set only when an upload waits for OnEnter and never cleared afterwards; Init and
    /// StopUploadImmediate use it to remove the listener.
    /// </summary>
    private Station pendingUploadStation;
    private Timeout uploadingDoneTimeout;

    [HideInInspector]
    public UnityEvent OnUploadingDone;

    [TitleAttribute("Status information", "(Read only)")]
    [ReadOnlyAttribute]
    public bool isUploading;
    [ReadOnlyAttribute]
    public bool paused;

    [TitleAttribute("Uploaded clips", "Only enabled in Play mode")]
    [InfoBox("These are taken into account by ConditionManager.cs, when evaluating the condition for a transition. Note that the uploads are cleared between chapters.")]
    [InfoBox("Edits are permitted, but should NOT be considered an accurate testing method.", InfoMessageType.Error)]
    [DisableInEditorMode]
    public List<Upload> uploads = new List<Upload>();

    public static UploadManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake() {
        instance = this;
    }

    public void Init() {
        // Unhooks any pending listener before dropping state, so a station's OnEnter cannot start
        // an upload after a reset.
        if(pendingUploadStation != null) pendingUploadStation.OnEnter.RemoveListener(LaunchPendingUpload);
        paused = false;
        isUploading = false;
        currentPendingUpload = null;
        uploadingDoneTimeout = null;
        uploads = new List<Upload>();
    }

    void Update() {
        if(paused) {
            return;
        }

        // The timeout only advances here, so pausing freezes its remaining time.
        if(uploadingDoneTimeout != null) {
            uploadingDoneTimeout.Step(Time.deltaTime);
        }
    }

    public void UploadHandler() {

        if(!ActionManager.Instance.ActionEnabled(ActionManager.ActionType.Upload)) {
            return;
        }

        // uploading is done only when the tuner is not between stations
        var station = TunerManager.Instance.currentStation;

        // Don't try to upload while there's nothing playing
        if(station == null || TunerManager.Instance.ReceptionRatio >= 0.5 || station.currentSequence == null || RecordManager.Instance.currentRecord == null) {
            return;
        }

        // play the sound and start the process only when we know we can actually record
        SFXManager.Instance.Play("uploadStart");
        SFXManager.Instance.PlayLooping("uploadLoop");
        isUploading = true;
        ActionManager.Instance.DisableAction(ActionManager.ActionType.All);

        float timeRemaining = station.TimeRemaining();
        // Records the loop count and clock time at the press, even when the upload itself starts
        // later.
        currentPendingUpload = new Upload(RecordManager.Instance.currentRecord.id, station.id, TimeLoopManager.Instance.loopCount, TimeLoopManager.Instance.currentTime, RecordManager.Instance.currentRecord.tags);

        // if uploading happens at the very end of a sequence, the sequence is too short, so we delay the end of uploading to avoid a crash
        if(timeRemaining <= 1f) {
            Debug.Log("timeRemaining is too short! => upload pending");
            TunerManager.Instance.currentStation.OnEnter.AddListener(LaunchPendingUpload);
            pendingUploadStation = station;
        } else {
            StartUploading(timeRemaining);
            uploads.Add(currentPendingUpload);
            SaveManager.Instance.SaveProgress();
        }

    }

    /// <summary>
    /// Runs on the station's next OnEnter and removes itself first so it fires once; the upload
    /// then lasts the whole new sequence.
    /// </summary>
    void LaunchPendingUpload(Sequence enteredSequence) {
        TunerManager.Instance.currentStation.OnEnter.RemoveListener(LaunchPendingUpload);
        StartUploading(enteredSequence.duration);
        uploads.Add(currentPendingUpload);
        SaveManager.Instance.SaveProgress();
    }

    void StartUploading(float duration) {
        uploadingDoneTimeout = new Timeout(UploadingDone, duration);
    }

    /// <summary>
    /// Stops the loop sound started with PlayLooping and re-enables the actions that UploadHandler
    /// disabled; OnUploadingDone listeners run last, after the state is cleared.
    /// </summary>
    void UploadingDone() {
        uploadingDoneTimeout = null;

        SFXManager.Instance.Stop("uploadLoop");
        SFXManager.Instance.Play("uploadComplete");

        isUploading = false;
        ActionManager.Instance.EnableAction(ActionManager.ActionType.All);

        if(OnUploadingDone != null) {
            OnUploadingDone.Invoke();
        }
    }

    /// <summary>
    /// Does nothing when idle; otherwise it removes any pending listener and runs UploadingDone at
    /// once, so the completion sound and OnUploadingDone still fire. An Upload already appended
    /// stays in the list.
    /// </summary>
    public void StopUploadImmediate() {
        if(!isUploading) {
            return;
        }

        if(pendingUploadStation != null) pendingUploadStation.OnEnter.RemoveListener(LaunchPendingUpload);
        UploadingDone();
    }

    /// <summary>
    /// Returns the most recently appended upload, or null when there is none.
    /// </summary>
    public Upload GetLatestUpload()
    {
        if(uploads.Count == 0) {
            return null;
        }

        return uploads[uploads.Count - 1];
    }

    public void Pause() {
        paused = true;
        // The loop sound is only touched while uploading, the same condition Resume uses.
        if(isUploading) {
            SFXManager.Instance.Pause("uploadLoop");
        }
    }

    public void Resume() {
        paused = false;
        if(isUploading) {
            SFXManager.Instance.UnPause("uploadLoop");
        }
    }
}
