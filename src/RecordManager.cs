/*
 * Captures the clip playing on the tuned station and plays it back later. Both paths follow the
 * same steps. A handler checks that the action is allowed, freezes the time-loop clock, disables
 * all actions and plays the voice. A stop timeout fires after the clip's duration, a short done
 * timeout follows, and Release restores the clock and actions. Update steps only the active
 * timeouts and skips them while paused, so Pause and Resume freeze the whole sequence along with
 * its audio.
 */
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;

public class RecordManager : MonoBehaviour
{
    private static RecordManager instance;
    public static RecordManager Instance { get { return instance; } }
    
    [Title("Current clip", "(Read Only) The latest recorded clip.")]
    [ReadOnly]
    public Sequence currentRecord;

    [Title("Audio Source", "Used when recording/listening to a recorded clip. Has its own set of effects.")]
    public AudioSource recordAudioSource;

    [HideInInspector]
    public UnityEvent OnRecordingDone;
    [HideInInspector]
    public UnityEvent OnListeningDone;

    /// <summary>
    /// Each timeout is non-null only during its own phase, and each callback nulls its own field
    /// before acting.
    /// </summary>
    Timeout recordingStopTimeout;
    Timeout recordingDoneTimeout;
    Timeout listeningStopTimeout;
    Timeout listeningDoneTimeout;
    [Title("Status information", "(Read only)")]
    [ReadOnly]
    public bool paused = false;
    [ReadOnly]
    public bool isRecording = false;
    [ReadOnly]
    public bool isListening = false;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Replaces any source set in the Inspector with the first AudioSource found in the
        // children.
        recordAudioSource = GetComponentInChildren<AudioSource>();
    }

    /// <summary>
    /// Drops any pending timeouts without running their callbacks or Release.
    /// </summary>
    public void Init()
    {
        paused = false;
        recordingStopTimeout = null;
        recordingDoneTimeout = null;
        listeningStopTimeout = null;
        listeningDoneTimeout = null;
        currentRecord = null;
        isRecording = false;
        isListening = false;
    }

    void Update()
    {
        if (!paused)
        {
            if (recordingStopTimeout != null)
            {
                recordingStopTimeout.Step(Time.deltaTime);
            }
            if (recordingDoneTimeout != null)
            {
                recordingDoneTimeout.Step(Time.deltaTime);
            }
            if (listeningStopTimeout != null)
            {
                listeningStopTimeout.Step(Time.deltaTime);
            }
            if (listeningDoneTimeout != null)
            {
                listeningDoneTimeout.Step(Time.deltaTime);
            }
        }
    }

    public void RecordHandler()
    {
        if (!ActionManager.Instance.ActionEnabled(ActionManager.ActionType.Record))
        { // Action Record is not enabled, exiting
            return;
        }

        Station s = TunerManager.Instance.currentStation;
        // Recording goes ahead only when a station is tuned, its reception ratio is below 0.5 and
        // a sequence is playing.
        if (s == null || TunerManager.Instance.ReceptionRatio >= 0.5f ||  s.currentSequence==null) // Reception ratio is too low or no sequence is playing yet
        { // Station shot is out of reception, exiting
            return;
        }

        TimeLoopManager.Instance.PauseClock();
        ActionManager.Instance.DisableAction(ActionManager.ActionType.All, false);
        isRecording = true;
        // Record the current clip.
        currentRecord = s.currentSequence;
        // The clock is paused first, then passed the time left in the station's sequence, while
        // the clip plays from its start.
        TimeLoopManager.Instance.Skip(s.TimeRemaining());
        recordAudioSource.clip = SoundLibrary.Instance.GetVoice(currentRecord);
        SFXManager.Instance.Play("recordStart");
        SFXManager.Instance.PlayLooping("recordLoop");
        recordAudioSource.Play();
        // Example: a 4-second clip ends the recording phase after 4 seconds of unpaused time, and
        // the done step follows 1 second later.
        recordingStopTimeout = new Timeout(RecordingStop, currentRecord.duration);
    }

    void RecordingStop()
    {
        recordingStopTimeout = null;
        SFXManager.Instance.Stop("recordLoop");
        SFXManager.Instance.Play("recordComplete");
        recordingDoneTimeout = new Timeout(RecordingDone, 1.0f);
    }

    /// <summary>
    /// Listeners run before the save, while isRecording is still true.
    /// </summary>
    void RecordingDone()
    {
        recordingDoneTimeout = null;
        if (OnRecordingDone != null)
        {
            OnRecordingDone.Invoke();
        }
        SaveManager.Instance.SaveProgress();
        isRecording = false;
        Release();
    }

    /// <summary>
    /// While still recording, RecordingStop plays its sounds and the done timeout it creates is
    /// discarded. In the done phase only RecordingDone runs. Either way the pending timeout is
    /// cleared and Release runs once.
    /// </summary>
    public void StopRecordImmediate()
    {
        if (!isRecording)
        {
            return;
        }

        recordAudioSource.Stop();
        if (recordingStopTimeout != null)
        {
            RecordingStop();
            recordingDoneTimeout = null;
        }
        RecordingDone();
    }

    /// <summary>
    /// Needs a recorded clip; unlike recording, there is no reception check.
    /// </summary>
    public void ListenHandler()
    {
        if (currentRecord == null)
        { // No recorded clip found, exiting
            return;
        }
        
        if (!ActionManager.Instance.ActionEnabled(ActionManager.ActionType.Listen))
        { // Action Listen is not enabled, exiting
            return;
        }

        ActionManager.Instance.DisableAction(ActionManager.ActionType.All, false);
        isListening = true;

        TimeLoopManager.Instance.PauseClock();

        SFXManager.Instance.Play("listenStart");
        recordAudioSource.clip = SoundLibrary.Instance.GetVoice(currentRecord);
        recordAudioSource.Play();
        listeningStopTimeout = new Timeout(ListeningStop, currentRecord.duration);
    }

    void ListeningStop()
    {
        listeningStopTimeout = null;
        SFXManager.Instance.Play("listenEnd");
        // Uses a shorter 0.6-second tail than the 1 second used after recording.
        listeningDoneTimeout = new Timeout(ListeningDone, 0.6f);
    }

    void ListeningDone()
    {
        listeningDoneTimeout = null;
        if (OnListeningDone != null)
        {
            OnListeningDone.Invoke();
        }
        isListening = false;
        Release();
    }

    public void StopListenImmediate()
    {
        if (!isListening)
        {
            return;
        }
        // Same shortcut as StopRecordImmediate.
        recordAudioSource.Stop();
        if (listeningStopTimeout != null)
        {
            ListeningStop();
            listeningDoneTimeout = null;
        }
        ListeningDone();
    }

    void Release()
    {
        TimeLoopManager.Instance.ResumeClock();
        ActionManager.Instance.EnableAction(ActionManager.ActionType.All, false);
    }

    /// <summary>
    /// Pauses the record loop and the record source; the timeouts stop advancing because Update
    /// checks paused.
    /// </summary>
    public void Pause()
    {
        paused = true;
        if (isRecording)
        {
            SFXManager.Instance.Pause("recordLoop");
            recordAudioSource.Pause();
        }
        if (isListening)
        {
            recordAudioSource.Pause();
        }
    }

    public void Resume()
    {
        paused = false;
        if (isRecording)
        {
            SFXManager.Instance.UnPause("recordLoop");
            recordAudioSource.UnPause();
        }
        if (isListening)
        {
            recordAudioSource.UnPause();
        }
    }
}
