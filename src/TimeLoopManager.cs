using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using Sirenix.OdinInspector;

/// <summary>
/// Runs the timed loop: counts time, distorts audio near the end, locks input, then restarts the
/// loop.
/// </summary>
public class TimeLoopManager : MonoBehaviour {
    /// <summary>
    /// Static, so listeners survive scene changes and get every loop restart.
    /// </summary>
    public static UnityEvent loopEvent = new UnityEvent();

    private static TimeLoopManager instance;

    [TitleAttribute("Parameters")]
    public float loopDuration;

    [TitleAttribute("Status information", "(Read Only)")]
    [ReadOnlyAttribute, ProgressBarAttribute(0, "loopDuration", 0.15f, 0.47f, 0.74f)]
    public float currentTime;
    [ReadOnlyAttribute]
    public int loopCount;
    [ReadOnlyAttribute]
    public bool running;
    [ReadOnlyAttribute]
    public bool paused;

    [HideInInspector]
    public float latestFastForward;

    bool resumeClockOnUnpause = false;
    public Timeout loopTimeout = null;
    public Timeout preLoopTimeout = null;

    public AudioMixer loopDistorsionTargetMixer;
    public float loopDistorsionDuration;
    public float loopLockDuration;
    public float loopResumeDuration;

    [ReadOnlyAttribute]
    public bool loopingEnabled = true;

    public static TimeLoopManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake() {
        instance = this;
    }

    // Lifecycle and reset functions
    public void Init() {
        loopCount = 0;
        currentTime = 0;
        latestFastForward = 0;
        resumeClockOnUnpause = false;
        loopTimeout = null;
        preLoopTimeout = null;
        // Init always sets the loop to 180 seconds, overriding the inspector value.
        loopDuration = 180;
        running = false;
        paused = false;

        // reset the audio distorsion to normal
        loopDistorsionTargetMixer.SetFloat("BitCrushWet", -80f);
        loopDistorsionTargetMixer.SetFloat("BitCrushAmount", 24000f);
    }

    void Update() {
        // The timer will stop counting if the app is paused
        if(running) {
            // The clock runs only while running is set; paused only gates the checks and timeouts
            // below.
            currentTime += Time.deltaTime;
        }

        if(!paused) {

            // if the clock has passed the threshold for distorsion, enable the crusher effect pass
            if(currentTime >= loopDuration - loopDistorsionDuration && loopingEnabled) {

                loopDistorsionTargetMixer.SetFloat("BitCrushWet", 0f);
                // lerp the steepness of the effect over time
                float steepness = Mathf.Lerp(24000f, 200f, (currentTime - (loopDuration - loopDistorsionDuration)) / loopDistorsionDuration);
                loopDistorsionTargetMixer.SetFloat("BitCrushAmount", steepness);
            }

            // The null check makes the pre-loop sequence start once per loop; RestartAfterTimeLoop
            // clears it.
            if(currentTime >= loopDuration - loopLockDuration && loopingEnabled && preLoopTimeout == null) {
                // start timer that at the end will restart the app, but pause the clock and all music during the steps before
                PreResetTimeLoop();
            }

            // just the game logic, not actual physical time
            if(loopTimeout != null) {
                // Timeouts advance only while unpaused, so the lock and resume phases freeze with
                // the pause menu.
                loopTimeout.Step(Time.deltaTime);
            }
            if(preLoopTimeout != null) {
                preLoopTimeout.Step(Time.deltaTime);
            }
        }
    }

    public void PauseClock() {
        running = false;
        TunerManager.Instance.Pause();
    }

    public void ResumeClock() {
        running = true;
        TunerManager.Instance.Resume();
    }

    public void PauseGame() {
        // Remembers whether the clock was running so ResumeGame does not start a clock that was
        // already stopped for the loop.
        resumeClockOnUnpause = running;
        if(running) {
            PauseClock();
        }
        RecordManager.Instance.Pause();
        UploadManager.Instance.Pause();
        paused = true;

        MenuManager.Instance.ShowPause();
    }

    public void ResumeGame() {
        if(resumeClockOnUnpause) {
            ResumeClock();
        }
        RecordManager.Instance.Resume();
        UploadManager.Instance.Resume();
        paused = false;

        MenuManager.Instance.HidePause();
    }

    public void Skip(float amount) {
        currentTime += amount;
    }

    public void Rewind(float amount) {
        // Clamped so rewinding never drives the time below 0.
        currentTime = Mathf.Max(currentTime - amount, 0);
    }

    public void Forward() {
        if(!ActionManager.Instance.ActionEnabled(ActionManager.ActionType.Forward)) {
            return;
        }

        // forwarding is done only when the tuner is between stations
        var station = TunerManager.Instance.currentStation;
        // Forwarding needs a nearest station with ReceptionRatio below 0.5.
        if(station == null || TunerManager.Instance.ReceptionRatio >= 0.5) {
            return;
        }

        float timeToSkip = station.TimeRemaining();

        SFXManager.Instance.Play("forward");
        latestFastForward = Time.realtimeSinceStartup; // keep track of time when we last  forwarded info, to avoid reseting that boring segment after a time loop
        Skip(timeToSkip);
    }

    void PreResetTimeLoop() {
        // immediately stop any record that was in progress
        RecordManager.Instance.StopRecordImmediate();
        RecordManager.Instance.StopListenImmediate();
        UploadManager.Instance.StopUploadImmediate();
        ActionManager.Instance.DisableAction(ActionManager.ActionType.All);

        SFXManager.Instance.Play("timeLoop");

        // Both timeouts begin together: the clock pauses after loopLockDuration and the loop
        // restarts loopResumeDuration later.
        preLoopTimeout = new Timeout(PauseForTimeLoop, loopLockDuration); // preLoopTimeout is set to null at the end of the loop
        loopTimeout = new Timeout(RestartAfterTimeLoop, loopLockDuration + loopResumeDuration); // loopTimeout is set to null at the end of the loop
    }

    void PauseForTimeLoop() {
        running = false;
        PauseClock();
    }

    void RestartAfterTimeLoop() {
        // reset the game timer and loop count
        currentTime = 0;
        // Time is reset before the event so listeners see the new loop at 0.
        loopCount++;

        // reset stations
        loopEvent.Invoke();

        ActionManager.Instance.EnableAction(ActionManager.ActionType.All);

        preLoopTimeout = null;
        loopTimeout = null;

        // reset the audio distorsion to normal
        loopDistorsionTargetMixer.SetFloat("BitCrushWet", -80f);
        loopDistorsionTargetMixer.SetFloat("BitCrushAmount", 24000f);

        // resume clock
        ResumeClock();
    }
}
