using UnityEngine;
using System.Collections.Generic;
using System;

using Sirenix.OdinInspector;
using UnityEngine.Events;

/// <summary>
/// A concrete subclass of the generic UnityEvent, so fields of this type can be declared and
/// created.
/// </summary>
public class SequenceChangeEvent : UnityEvent<Sequence> {}


[Serializable]
public class Station : MonoBehaviour {
  List<string> interruptions = new List<string>();
  Sequence preInterruption;
  Sequence[] starters;

  [ReadOnly]
  public string starterId = string.Empty;
  [ReadOnly]
  public string id = string.Empty;

  [InfoBox("(Read Only, station parameters are set from the ChapterConfig classes)", InfoMessageType.Info)]
  [ReadOnly]
  public Sequence currentSequence;
  [ReadOnly]
  public Sequence previousSequence;

  private AudioGroup audioGroup;
  [HideInInspector]
  public SequenceChangeEvent OnEnter = new SequenceChangeEvent();
  [HideInInspector]
  public SequenceChangeEvent OnExit = new SequenceChangeEvent();

  /// <summary>
  /// Station time at which the current bed was at position 0, so the bed position is the station
  /// time (playedOffset + currentSequencePlayedOffset) - lastBedStart. For example, StartBed at
  /// playedOffset 30 with offset 5 gives 25.
  /// </summary>
  public float lastBedStart;

  public Upload replayCache;
  [ReadOnly]
  public StationScriptableObject staticData;

  [ReadOnly]
  public float frequency;
  [ReadOnly]
  public bool audiomatic;
  // If playing is true, the clock will not tick
  [ReadOnly]
  public bool playing;
  // If this is true, clock will be resumed when the game is paused
  // This prevents the clock from being resumed when it shouldn't (eg, stopped due to Game Over)
  // Or prevents it from being resumed the first time the game is paused, before it's been unpaused
  bool unpauseOnResume;
  // How far we've moved ahead in times past the loopDuration
  // This keeps track of loops and past stationScheduler offsets
  [ReadOnly]
  public float playedOffset;
  // How far along the currentSequence we are
  [ReadOnly]
  public float currentSequencePlayedOffset;
  float clock;

  bool _inited;

  void Start() {
  }

  void Update() {
    // Nothing advances until Init has run.
    if(!_inited) return;

    clock = TimeLoopManager.Instance.currentTime;
    // Seconds are converted to milliseconds here, and UpdateSequence divides back by 1000.
    UpdateSequence(clock * 1000);
  }

  public void Init(string starterId, string id, float frequency, bool audiomatic, StationScriptableObject scriptableObjectOverride=null) {
    this.starterId = starterId;
    this.id = id;
    if (scriptableObjectOverride != null) {
      staticData = scriptableObjectOverride;
    } else {
      // Without an override, the id must exist in StaticDataManager's stations, or the indexer
      // throws.
      staticData = StaticDataManager.Instance.stations[this.id];
    }
    
    this.frequency = frequency;
    this.audiomatic = audiomatic;
    audioGroup = GetComponent<AudioGroup>();
    audioGroup.Init();
    if(staticData.mixer != null) {
      audioGroup.RouteToMixer(staticData.mixer);
    }
    else {
      audioGroup.RouteToMixer(StationManager.Instance.defaultMixer);
    }

    playing = false;
    unpauseOnResume = false;
    _inited = true;

    // Cleared so that the next replay sequence fetches the latest upload.
    replayCache = null;
  }

  public void SetVolume(float v) {
    audioGroup.SetVolume(v);
  }

  public void SetHearable(bool v) {
    // Passes the bed position and the position within the current sequence.
    audioGroup.SetHearable(v, playedOffset + currentSequencePlayedOffset - lastBedStart, currentSequencePlayedOffset);
  }

  public void StartBed(string bedName, float offset=0) {
    lastBedStart = playedOffset - offset;

    audioGroup.SwitchBed(SoundLibrary.Instance.GetBed(bedName));
    audioGroup.SetBedLock("disable", false, offset);
    audioGroup.ResumeSource(AudioGroup.SourceType.Bed, offset);
  }

  public void StopBed() {
    audioGroup.SetBedLock("disable", true, 0);
  }

  public void MuteBed(bool v) {
    audioGroup.SetBedLock("mute", v, playedOffset + currentSequencePlayedOffset - lastBedStart);
  }

  public void Pause() {
    // The OR keeps a pending resume across repeated Pause calls, because a second Pause sees
    // playing already false.
    unpauseOnResume = playing || unpauseOnResume;
    playing = false;
    audioGroup.Pause();
  }

  public void Resume() {
    // Resume only restores playing if it was on before pausing; it never forces it on.
    playing = playing || unpauseOnResume;
    unpauseOnResume = false;
    audioGroup.Resume(playedOffset + currentSequencePlayedOffset - lastBedStart, currentSequencePlayedOffset);
  }

  public void JumpToSequence(Sequence sequence) {
    ExitSequence(false);

    currentSequencePlayedOffset = 0f;
    previousSequence = null;
    currentSequence = sequence;
    EnterSequence(false);

    UpdateAudioVoice();
  }

  void ExitSequence(bool silent=false) {
    if (currentSequence == null) return;
    if(currentSequence.isReplay) {
      audioGroup.SetBedLock("replay", false, playedOffset + currentSequencePlayedOffset - lastBedStart);
    }

    if(!silent) OnExit.Invoke(currentSequence);
  }

  void EnterSequence(bool silent=false) {
    if (currentSequence == null) return;
    if(currentSequence.isReplay) {
      if(replayCache == null) {
        // A non-audiomatic station with no cached upload returns here, so the sequence isn't
        // replaced and OnEnter isn't invoked.
        if(audiomatic == false) return;
        replayCache = UploadManager.Instance.GetLatestUpload();
      }
      audioGroup.SetBedLock("replay", true, 0);
      Sequence uploadSequence = SequenceManager.Instance.Get(replayCache.sequence_id);

      // A new Sequence object takes the upload's content, so the instance returned by
      // SequenceManager isn't the one changed below.
      currentSequence = new Sequence(currentSequence);
      currentSequence.content = uploadSequence.content;
      currentSequence.duration = uploadSequence.duration;
      currentSequence.character = uploadSequence.character;
      currentSequence.program_id = uploadSequence.program_id;
      currentSequence.filename = uploadSequence.filename;
      currentSequence.isReplay = true;
      currentSequence.tags = uploadSequence.tags;
    }

    if(!silent) OnEnter.Invoke(currentSequence);
  }

  void UpdateSequence(float t) {
    if(currentSequence == null) return;
    if(playing == false) return;

    // Caps time at the loop end. For example, loopDuration 600 caps t at 600000 ms.
    t = Mathf.Min(t, TimeLoopManager.Instance.loopDuration * 1000f);

    currentSequencePlayedOffset = t/1000.0f - playedOffset;
    // Example: playedOffset 10, duration 5, t of 17 s gives a sequence offset of 7, an overfill of
    // 2, and a new playedOffset of 15.
    if(t/1000.0f >= playedOffset + currentSequence.duration) {
      // Advance to next sequence
      float overfill = 0f;
      // A long frame can span several short sequences, so each pass consumes one sequence duration
      // until the leftover fits.
      do {
        overfill = currentSequencePlayedOffset - currentSequence.duration;
        playedOffset += currentSequence.duration;
        currentSequencePlayedOffset = overfill;

        ExitSequence();

        // An interruption without transitions returns to the sequence it interrupted.
        // interruptionSkip rewinds into it: a skip of 3 with an overfill of 1 resumes that
        // sequence at 4 s.
        if (currentSequence.isInterruption && currentSequence.transitions.Length == 0) {
          float interruptionSkip = currentSequence.interruptionSkip;
          currentSequence = preInterruption;

          if (interruptionSkip > 0) {
            playedOffset -= interruptionSkip;
            currentSequencePlayedOffset = interruptionSkip + overfill;
            overfill = currentSequencePlayedOffset - currentSequence.duration;
          }
        }

        // Advance to next sequence
        ExecutedTransition transition = ConditionManager.FindFirstPossibleTransition(currentSequence);

        // With no possible transition, the current sequence is kept and the voice is not updated.
        if(transition == null) return;

        if(transition.upload != null) {
          replayCache = transition.upload;
        }

        // The return point is only recorded when going from a normal sequence into an
        // interruption, so chained interruptions return to the first one.
        if(currentSequence.isInterruption == false && SequenceManager.Instance.Get(transition.transition.post_id).isInterruption == true) {
          interruptions.Add(transition.transition.post_id);
          preInterruption = currentSequence;
        }

        previousSequence = currentSequence;
        currentSequence = SequenceManager.Instance.Get(transition.transition.post_id);
        EnterSequence();
      } while( overfill >= currentSequence.duration);
      currentSequencePlayedOffset = overfill;

      // set the audio, must happen after updates to sequence, after overfill has been accounted for
      UpdateAudioVoice();
    }
  }

  public void ResetOffset() {
    audioGroup.Init();
    clock = 0;
    playedOffset = 0f;
    currentSequencePlayedOffset = 0f;
    previousSequence = null;
    currentSequence = SequenceManager.Instance.Get(starterId);
    interruptions.Clear();
    EnterSequence(false);
    UpdateAudioVoice();
  }

  // Packaged in a method because we should update every time
  // we change which sequence is running
  void UpdateAudioVoice() {
    // Assign the sound for the phone line sequence
    audioGroup.SetVoice(SoundLibrary.Instance.GetVoice(currentSequence));
    if(audioGroup.Hearable) {
      // -80 dB is the mixer's floor, so jingles send nothing to the duck.
      audioGroup.outputMixer.SetFloat("DuckSendLevel", currentSequence.character == "jingle" ? -80f : 0f);
      audioGroup.ResumeSource(AudioGroup.SourceType.Voice, currentSequencePlayedOffset);
    }
  }

  public float RewindSequenceToStart() {
    // Returns the seconds rewound; playedOffset is left unchanged.
    float rewindAmount = currentSequencePlayedOffset;
    currentSequencePlayedOffset = 0f;
    audioGroup.Stop();
    return rewindAmount;
  }

  public float TimeRemaining() {
    return currentSequence.duration - currentSequencePlayedOffset;
  }

  public void OnAssetsLoaded() {
    // An empty starterId keeps whatever currentSequence already holds.
    if(starterId != String.Empty)
      currentSequence = SequenceManager.Instance.Get(starterId);

    if(currentSequence == null) {
      Debug.LogError("Starter for " + id + ": " + starterId + " could not be found!");
      return;
    }

    UpdateAudioVoice();
  }
}
