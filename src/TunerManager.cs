/*
 * Drives a radio tuner: each step left or right animates the frequency from one entry in
 * tunerStops to the next over animationTotalTime, wrapping past the ends of the band, and every
 * animated frame calls ApplyFrequency. ApplyFrequency asks StationManager for the closest station,
 * makes only that one hearable with its volume falling off linearly with distance, and blends in
 * white noise as reception worsens. Tune disables all actions through ActionManager and Update
 * re-enables them when the animation ends, so one step runs at a time. Pause and Resume, called
 * from TimeLoopManager's clock, freeze the animation and pause the noise and the current station.
 */
using UnityEngine;
using UnityEngine.Audio;
using Sirenix.OdinInspector;

[RequireComponent(typeof(SoundLibrary))]
public class TunerManager : MonoBehaviour {
    private static TunerManager instance;

    /// <summary>
    /// tunerMin and tunerMax are stored at ten times the scale of currentFrequency and tunerStops;
    /// TunerMin and TunerMax return them on that scale.
    /// </summary>
    [TitleAttribute("Parameters")]
    public float tunerMin;
    public float tunerMax;

    /// <summary>
    /// Frequency distance, on the currentFrequency scale, from which no station is heard;
    /// ReceptionRatio and ApplyFrequency divide by it, so it must not be zero.
    /// </summary>
    public float maxDistanceForReception = 3f;
    /// <summary>
    /// Index into tunerStops where the needle rests; nextStop holds the target during an animation
    /// and is copied here when it ends.
    /// </summary>
    private int currentStop;
    private int nextStop;

    [InfoBox("The stops can be hardcoded in some ChapterConfig classes (notably the TutorialConfig). Changing the stops won't change the station frequencies. You probably don't need to edit these values.")]
    public float[] tunerStops;

    [TitleAttribute("White Noise source", "The audio source that generates procedural white noise")]
    public AudioSource whiteNoiseSource;

    [TitleAttribute("Animation", "(Read Only)")]
    [ReadOnlyAttribute]
    public float startValue;
    [ReadOnlyAttribute]
    public float endValue;
    [ReadOnlyAttribute, ProgressBarAttribute("animationTotalTime", 0, 0.15f, 0.47f, 0.74f)]
    public float animationRemainingTime;
    [ReadOnlyAttribute]
    public float animationTotalTime = 0.8f;

    [TitleAttribute("Status information", "(Read Only)")]
    [ReadOnlyAttribute]
    public bool isTuning;
    [ReadOnlyAttribute]
    public bool paused;
    [ReadOnlyAttribute]
    public float currentReceptionOffset;
    [ReadOnlyAttribute, ProgressBarAttribute("TunerMin", "TunerMax", 0.15f, 0.47f, 0.74f)]
    public float currentFrequency;
    [ReadOnlyAttribute]
    public Station currentStation;

    [HideInInspector]
    public bool forceRedrawNeedle;

    public static TunerManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake() {
        instance = this;
    }

    [System.Serializable]
    public enum TunerDirection {
        Left,
        Right
    }

    public float TunerMin
    {
        get
        {
            return tunerMin / 10;
        }
    }

    public float TunerMax
    {
        get
        {
            return tunerMax / 10;
        }
    }

    public float NormalizedFrequency
    {
        get
        {
            // Converts currentFrequency to the ×10 scale before mapping it onto 0..1; e.g.
            // tunerMin 880, tunerMax 1080 and currentFrequency 98 give (980 - 880) / 200 = 0.5.
            return (currentFrequency * 10 - tunerMin) / (tunerMax - tunerMin);
        }
    }

    /// <summary>
    /// ApplyFrequency only sets currentReceptionOffset when the delta is under
    /// maxDistanceForReception, so the value stays below 1 and keeps its last value once the tuner
    /// leaves every station.
    /// </summary>
    public float ReceptionRatio
    {
        get
        {
            // between 0 = perfect signal and 1 = no signal
            return currentReceptionOffset / maxDistanceForReception;
        }
    }

    // lifecycle and reset functions
    public void Init() {
        // currentStop and the white noise volume are left as they are, so the next step starts
        // from the last stop reached.
        paused = false;
        isTuning = false;
        animationRemainingTime = 0;
        currentFrequency = 0;
        currentStation = null;
        forceRedrawNeedle = true;
    }

    void Update() {
        if(paused) {
            return;
        }

        // The lerp fraction grows from 0 to 1 as animationRemainingTime counts down; e.g. start
        // 980, end 1000, total 0.8 and 0.2 left give fraction 0.75 and 995, which is then wrapped
        // and divided by 10.
        if(isTuning && animationRemainingTime > Mathf.Epsilon) {
            float val = Mathf.Lerp(startValue, endValue, 1f - (animationRemainingTime / animationTotalTime));
            val = WrapFrequencyValue(val);
            currentFrequency = val / 10f;

            animationRemainingTime -= Time.deltaTime;
            ApplyFrequency();

        } else if(isTuning) {
            //hack to let the last frame draw at the end of animation
            endValue = WrapFrequencyValue(endValue);
            // Snaps to the exact end value, since the last animated frame can stop short of it,
            // then commits nextStop and re-enables the actions that Tune disabled.
            currentFrequency = endValue / 10f;
            ApplyFrequency();

            animationRemainingTime = 0f;
            isTuning = false;
            currentStop = nextStop;
            ActionManager.Instance.EnableAction(ActionManager.ActionType.All);
        }
    }

    // handle manual tuning
    public void TuneLeft() {
        Tune(TunerDirection.Left);
    }

    public void TuneRight() {
        Tune(TunerDirection.Right);
    }

    void Tune(TunerDirection direction) {
        if(!ActionManager.Instance.ActionEnabled(ActionManager.ActionType.Tuner)) {
            return;
        }
        ActionManager.Instance.DisableAction(ActionManager.ActionType.All);

        // Stops are multiplied by 10 to match the scale of tunerMin and tunerMax.
        startValue = tunerStops[currentStop] * 10; // we step on even numbers
        nextStop = currentStop + (direction == TunerDirection.Right ? 1 : -1);
        // Stepping past either end wraps the index and puts endValue outside the band, so the lerp
        // keeps moving the same way and WrapFrequencyValue folds it back. With tunerMin 880,
        // tunerMax 1080 and stops from 90 to 104, stepping right from 104 gives endValue 1080 +
        // (900 - 880) = 1100; a frame at 1090 becomes 890, and the end becomes 900.
        if(nextStop >= tunerStops.Length) {
            nextStop = 0;
            endValue = tunerMax + ((tunerStops[nextStop] * 10) - tunerMin);
        } else if(nextStop < 0) {
            nextStop = tunerStops.Length - 1;
            endValue = tunerMin - (tunerMax - (tunerStops[nextStop] * 10));
        } else {
            endValue = tunerStops[nextStop] * 10;
        }
        animationRemainingTime = animationTotalTime;
        isTuning = true;
    }

    /// <summary>
    /// False whenever the tuner sits between stations.
    /// </summary>
    public bool TunedInto(string stationId) {
        if(currentStation == null) {
            return false;
        }
        return currentStation.id == stationId;
    }

    // handle auto tuning when the specified station is forced to start
    public void ForceStation(Station s) {
        // update the internal state of the tuner
        for(int i = 0; i < tunerStops.Length; i++) {
            if(Mathf.Approximately(s.frequency, tunerStops[i])) {
                currentStop = i;
            }
        }

        currentFrequency = s.frequency;
        currentStation = s;
        currentStation.SetVolume(1);
        currentStation.SetHearable(true);
        StationManager.Instance.SetUnhearableExcept(s.id);

        // turn off white noise
        whiteNoiseSource.volume = 0;

        // the needle UI will be redrawn the next frame even if the animation is done
        forceRedrawNeedle = true;
    }

    /// <summary>
    /// Works on the ×10 scale and shifts by one band width at most once, which covers the values
    /// Tune produces, up to one band width past either end.
    /// </summary>
    float WrapFrequencyValue(float f) {
        if(f > tunerMax) {
            f -= (tunerMax - tunerMin);
        }
        if(f < tunerMin) {
            f += (tunerMax - tunerMin);
        }
        return f;
    }

    // tunes into different stations depending on "currentValue", taking the reception strength into account to play white noise
    public void ApplyFrequency() {
        // e.g. with maxDistanceForReception 3, a station 1.5 away gets volume 0.5 and the noise
        // 0.5² × 0.4 = 0.1. At 3 or more away, or when the closest station is audiomatic, the
        // noise is at 0.4 and every station is unhearable. Other stations' volumes are left
        // unchanged, only their hearability.
        StationManager.StationReception reception = StationManager.Instance.GetClosestStation(currentFrequency);

        // tune into the nearest station if audiomatic is not trying to lock on the tuner frequency
        bool canTuneIn = !reception.station.audiomatic;

        // fade in/out stations depending on the reception
        if(reception.delta < maxDistanceForReception && canTuneIn) {
            currentReceptionOffset = reception.delta;
            reception.station.SetVolume(1 - (currentReceptionOffset / maxDistanceForReception));
            reception.station.SetHearable(true);
            StationManager.Instance.SetUnhearableExcept(reception.station.id);
            currentStation = reception.station;

            // play white noise
            whiteNoiseSource.volume = Mathf.Pow(currentReceptionOffset / maxDistanceForReception, 2f) * 0.4f;

        } else {
            whiteNoiseSource.volume = 0.4f;
            StationManager.Instance.SetUnhearableExcept(null);
            currentStation = null;
        }
    }

    /// <summary>
    /// Setting paused freezes Update and any running animation; Resume unpauses whichever station
    /// is current at that point.
    /// </summary>
    public void Pause() {
        paused = true;
        whiteNoiseSource.Pause();
        if(currentStation != null) {
            currentStation.Pause();
        }
    }

    public void Resume() {
        paused = false;
        whiteNoiseSource.UnPause();
        if(currentStation != null) {
            currentStation.Resume();
        }
    }
}
