using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Chapter3Config : ChapterConfig
{
    private Station pickupFrequency;

    private float lastSwitch;
    private bool pickupExtended;
    private List<Station> pickupFrequencyVariants;
    private int currentVariant;

    private Station outroAudiomaticStation;

    private DisplayManager.AlterSequenceDelegate alterScrambledContent;
    private SoundLibrary.AlterSequenceDelegate alterScrambledVoice;

    [Sirenix.OdinInspector.Title("Scrambled clips for each of the three variants")]
    [Sirenix.OdinInspector.InfoBox("Important: add these clips to the Voice Banks as well!")]
    public int scrambledClips1Count;
    public string scrambledClips1Prefix;
    public int scrambledClips2Count;
    public string scrambledClips2Prefix;
    public int scrambledClips3Count;
    public string scrambledClips3Prefix;

    protected override void Init()
    {
        base.Init();

        // register event handlers
        ActionManager.Instance.RecordHandler.AddListener(RecordManager.Instance.RecordHandler);
        ActionManager.Instance.ListenHandler.AddListener(RecordManager.Instance.ListenHandler);
        ActionManager.Instance.ForwardHandler.AddListener(TimeLoopManager.Instance.Forward);
        ActionManager.Instance.TuneLeftHandler.AddListener(TunerManager.Instance.TuneLeft);
        ActionManager.Instance.TuneRightHandler.AddListener(TunerManager.Instance.TuneRight);
        ActionManager.Instance.PauseHandler.AddListener(TimeLoopManager.Instance.PauseGame);
        ActionManager.Instance.ResumeHandler.AddListener(TimeLoopManager.Instance.ResumeGame);
        // The loop event drives variant rotation. Chapter3UploadHandler wraps the manager's
        // UploadHandler, so it can note stabiliser uploads before they run.
        TimeLoopManager.loopEvent.AddListener(Chapter3OnLoopHandler);
        ActionManager.Instance.UploadHandler.AddListener(Chapter3UploadHandler);
        UploadManager.Instance.OnUploadingDone.AddListener(Chapter3OnUploadingDone);
        RecordManager.Instance.OnRecordingDone.AddListener(Chapter3OnRecordingDone);

        // listen to the DisplayManager and SoundLibrary event to intercept the correct pickup broadcast
        alterScrambledContent = Chapter3OnRenderSequence;
        // Delegates are stored in fields so that Cleanup can unsubscribe these same instances.
        DisplayManager.Instance.OnRenderSequence += alterScrambledContent;
        alterScrambledVoice = Chapter3OnGetVoice;
        SoundLibrary.Instance.OnGetVoice += alterScrambledVoice;

        // add and configure stations for this chapter
        StationManager.Instance.ClearStations();
        
        // original stations from audiomatics
        Station news1 = StationManager.Instance.AddStation("49578203", "2", 85.3f);
        Station pop1 = StationManager.Instance.AddStation("96989234", "1", 91.5f);
        Station talk1 = StationManager.Instance.AddStation("42822222", "3", 100.1f);
        Station pirateStation = StationManager.Instance.AddStation("87812683", "5", 105.9f);
        // 110.1 is the shared slot where exactly one pickup variant is placed at a time.
        TunerManager.Instance.tunerStops = new float[] { 85.3f, 91.5f, 100.1f, 105.9f, 110.1f };

        // pickup variants
        pickupFrequencyVariants = new List<Station>();

        Station variant1 = StationManager.Instance.AddStation("19979954", "6_1", 110.1f);
        pickupFrequencyVariants.Add(variant1);
        variant1.OnEnter.AddListener(OnEnterPickupVariantSequence);

        // Variants 2 and 3 start parked at 0 so that only variant 1 is audible on 110.1 at first.
        Station variant2 = StationManager.Instance.AddStation("85200765", "6_2", 0f);
        pickupFrequencyVariants.Add(variant2);
        variant2.OnEnter.AddListener(OnEnterPickupVariantSequence);

        Station variant3 = StationManager.Instance.AddStation("62680348", "6_3", 0f);
        pickupFrequencyVariants.Add(variant3);
        variant3.OnEnter.AddListener(OnEnterPickupVariantSequence);

        // register event handlers for each Station
        news1.OnEnter.AddListener(Chapter3EnterNewsRadio);
        pop1.OnEnter.AddListener(Chapter3EnterPopRadio);
        talk1.OnEnter.AddListener(Chapter3EnterTalkRadio);

        // register Bed Triggers
        RegisterBedTriggers();

        // register Hint Triggers
        RegisterHintTriggers();

        IntroTransitionScreen(delegate () 
        {               
            TimeLoopManager.Instance.ResumeClock();

            // start all Stations: Audiomatic for the news station, all non Audiomatics as well
            StationManager.Instance.OnAssetsLoaded();
            StationManager.Instance.ResetOffsets();
            StationManager.Instance.PlayAllNonAudiomatics();
            TunerManager.Instance.ForceStation(pirateStation);

            ActionManager.Instance.preventPause = false;
            ActionManager.Instance.EnableAction(ActionManager.ActionType.All, true);
        });

        PostInit();
    }
    
    public override void Cleanup()
    {
        // remove event handlers
        ActionManager.Instance.RecordHandler.RemoveListener(RecordManager.Instance.RecordHandler);
        ActionManager.Instance.ListenHandler.RemoveListener(RecordManager.Instance.ListenHandler);
        ActionManager.Instance.UploadHandler.RemoveListener(Chapter3UploadHandler);
        ActionManager.Instance.ForwardHandler.RemoveListener(TimeLoopManager.Instance.Forward);
        ActionManager.Instance.TuneLeftHandler.RemoveListener(TunerManager.Instance.TuneLeft);
        ActionManager.Instance.TuneRightHandler.RemoveListener(TunerManager.Instance.TuneRight);
        ActionManager.Instance.PauseHandler.RemoveListener(TimeLoopManager.Instance.PauseGame);
        ActionManager.Instance.ResumeHandler.RemoveListener(TimeLoopManager.Instance.ResumeGame);
        UploadManager.Instance.OnUploadingDone.RemoveListener(Chapter3OnUploadingDone);
        RecordManager.Instance.OnRecordingDone.RemoveListener(Chapter3OnRecordingDone);
        DisplayManager.Instance.OnRenderSequence -= alterScrambledContent;
        SoundLibrary.Instance.OnGetVoice -= alterScrambledVoice;
        TimeLoopManager.loopEvent.RemoveListener(Chapter3OnLoopHandler);

        // remove stations from this chapter
        StationManager.Instance.ClearStations();

        // unload scene
        ChapterManager.Instance.UnloadChapter("Chapter3Scene");
    }

    /// <summary>
    /// Swaps the audio file of pickup or scrambled sequences for a scrambled clip until the
    /// stabiliser has been uploaded. Because of the ref parameter, the caller receives a copy and
    /// the shared sequence object is left untouched.
    /// </summary>
    void Chapter3OnGetVoice(ref Sequence sequence)
    {
        // if the clip is scrambled, or tagged as the pickup variant and not in extended state, we want to play one of the scrambled options
        if (sequence.tags.Contains("SCRAMBLED") || ((sequence.program_id == "6_1" || sequence.program_id == "6_2" || sequence.program_id == "6_3") && !pickupExtended))
        {
            // Only the three pickup programs have scrambled clip sets. A SCRAMBLED-tagged sequence
            // from any other program is returned unchanged.
            int numberOfScrambledVariants;
            string clipPrefix;
            switch (sequence.program_id)
            {
                case "6_1":
                    numberOfScrambledVariants = scrambledClips1Count;
                    clipPrefix = scrambledClips1Prefix;
                    break;
                case "6_2":
                    numberOfScrambledVariants = scrambledClips2Count;
                    clipPrefix = scrambledClips2Prefix;
                    break;
                case "6_3":
                    numberOfScrambledVariants = scrambledClips3Count;
                    clipPrefix = scrambledClips3Prefix;
                    break;
                default:
                    return;
            }

            // we don't want to modify the original object, so we create a new sequence
            sequence = new Sequence(sequence);

            // pseudo-randomly select a scrambled sequence
            // because we don't want returning sequences to be the same
            // and we must use something deterministic, because other code (e.g. audiomatics) also calls this function
            int pseudoRandom = this.FastStringToInt(sequence.id) % numberOfScrambledVariants;

            // Picks a scrambled clip by its 1-based, zero-padded number, so clips must be named
            // prefix01 up to prefixNN. With 3 clips and an id whose digits give 17, 17 % 3 is 2,
            // so the file is prefix + "03".
            sequence.filename = clipPrefix + (pseudoRandom + 1).ToString("D2");

            // Note that we don't need to modify program_id and other fields of the Sequence
            // because they already have the correct flags that we need to determine the audio to play
        }
    }

    /// <summary>
    /// Reads the id's characters as decimal digits with no checks. The caller's modulo needs a
    /// non-negative result, so ids must be short, all-digit strings, or the sum can overflow or go
    /// negative.
    /// </summary>
    private int FastStringToInt(string s)
    {
        int result = 0;
        for (int i = 0; i < s.Length; i++)
        {
            // A non-digit character adds its code offset from '0' instead of a digit value.
            result = result * 10 + (s[i] - '0'); // Very fast for known, simple integer strings
        }
        return result;
    }

    void Chapter3OnRenderSequence(ref Sequence sequence)
    {
        Station station = TunerManager.Instance.currentStation;

        // The IF statement breaks when this is called after unloading the scene, right before transition back to menu (it will also call OnDestroy() on the way)
        // For some reason, this inserts another round of sequence.content into the record window.
        // Simple fix: Don't modify anything if the scene has been unloaded.
        if (station == null)
        {
            return;
        }

        // Stabiliser text must stay readable, or the player could not tell that the clip they
        // recorded is a stabiliser.
        if (sequence.tags.Contains("STABILISER"))
        {
            // Note: In TunerManager the full sequence is passed ot this function; where otherwise the record listing of the DisplayManager only uses the content of it...
            // No idea why the TunerManager needs all the sequence data, but we consequently need to make an exception for stabilisers, so they are not suppressed
            return;
        }

        // Hides the text of pickup broadcasts while the pickup is not extended, and of anything
        // tagged SCRAMBLED at all times. The check uses the tuned station's id rather than the
        // sequence's program_id.
        if (sequence.tags.Contains("SCRAMBLED") || ((station.id == "6_1" || station.id == "6_2" || station.id == "6_3") && !pickupExtended))
        {
            // we don't want to modify the original object, so we create a new sequence
            sequence = new Sequence(sequence);
            sequence.content = LocalizationManager.Instance.GetText("ingame-scrambled-broadcast");
        }
    }

    /// <summary>
    /// A variant rotates only when the broadcast entering belongs to the station actually tuned in,
    /// so untuned variants never trigger a switch.
    /// </summary>
    void OnEnterPickupVariantSequence(Sequence sequence)
    {
        if (TunerManager.Instance.currentStation == null)
        {
            return;
        }

        if (sequence.program_id == TunerManager.Instance.currentStation.id)
        {
            SwitchVariant();
        }
    }

    /// <summary>
    /// The shortest game-clock time, in seconds, that a variant stays on 110.1 before it may rotate
    /// again.
    /// </summary>
    float minDurationBeforeSwitch = 15f;

    // pending stabiliser upgrade
    private int pendingExtend = -1;

    /// <summary>
    /// Rotates which pickup variant sits on 110.1. Only one variant has that frequency at any time,
    /// and the others are parked at 0.
    /// </summary>
    void SwitchVariant()
    {
        // do not switch variants while in extended state
        if (pickupExtended || pendingExtend != -1)
        {
            return;
        }

        // prevent switching too often: this is called every loop anyway, but when recording a new clip, it is desireable that the variant stays loaded for some time
        // WORKAROUND: if the elapsed time is negative (e.g. the clock went back), allow the switch
        float sinceLastSwitch = TimeLoopManager.Instance.currentTime - lastSwitch;

        // A negative gap, as after a loop reset, counts as long enough so the switch goes ahead.
        if (sinceLastSwitch < 0) sinceLastSwitch = 999999f;

        // apply the workaround and the debounce filter           
        if (sinceLastSwitch < minDurationBeforeSwitch)
        {
            return;
        }

        // update the timestamp
        lastSwitch = TimeLoopManager.Instance.currentTime;

        // switch variants
        Station oldVariant = pickupFrequencyVariants[currentVariant];

        // Cycles through the variants in order, going 0, 1, 2, then back to 0.
        currentVariant = (currentVariant + 1) % pickupFrequencyVariants.Count;

        Station newVariant = pickupFrequencyVariants[currentVariant];

        // disable all other variants
        oldVariant.frequency = 0f;
        newVariant.frequency = 110.1f;

        // Both stay playing, so the parked variant keeps its timeline and can be rotated back in
        // seamlessly.
        oldVariant.playing = true;
        newVariant.playing = true;

        // apply the frequency update
        TunerManager.Instance.ApplyFrequency();
    }

    public void Chapter3EnterNewsRadio(Sequence sequence)
    {
        if (TunerManager.Instance.TunedInto(sequence.program_id))
        {
            if (sequence.id == "48692364") // John Olimar: 00A
            {
                AchievementManager.Instance.Unlock("chapter3margot");
            }
            else if (sequence.id == "87801069") // John Olimar: 00B
            {
                AchievementManager.Instance.Unlock("chapter3news");

                // Each ending replaces the station's program with an outro audiomatic on the same
                // frequency, reusing the static data of station "2". Find returns null if that
                // station is missing.
                outroAudiomaticStation = StationManager.Instance.AddStation("82564880", "outro1", 85.3f, true, StationManager.Instance.stations.Find(s => s.id == "2").staticData);

                outroAudiomaticStation.OnExit.AddListener(Chapter3ExitOutro);
                outroAudiomaticStation.OnEnter.AddListener(CheckEnterBedTriggers);

                // This stores the story choice that Chapter4Config reads, with "talk" as its
                // default.
                VariableManager.Instance.Set("clip chapter 3", "news");

                StartAudiomatic(outroAudiomaticStation);
            }
            else if (sequence.id == "22463429") // John Olimar: 00C
            {
                AchievementManager.Instance.Unlock("chapter3news");

                outroAudiomaticStation = StationManager.Instance.AddStation("62748625", "outro1", 85.3f, true, StationManager.Instance.stations.Find(s => s.id == "2").staticData);

                outroAudiomaticStation.OnExit.AddListener(Chapter3ExitOutro);
                outroAudiomaticStation.OnEnter.AddListener(CheckEnterBedTriggers);

                VariableManager.Instance.Set("clip chapter 3", "news");

                StartAudiomatic(outroAudiomaticStation);
            }
        }
    }

    public void Chapter3EnterPopRadio(Sequence sequence)
    {
        if (TunerManager.Instance.TunedInto(sequence.program_id))
        {
            if (sequence.id == "85262169") // Star 91.05 01
            {
                AchievementManager.Instance.Unlock("chapter3fresh");

                outroAudiomaticStation = StationManager.Instance.AddStation("20052108", "outro1", 91.5f, true, StationManager.Instance.stations.Find(s => s.id == "1").staticData);

                outroAudiomaticStation.OnExit.AddListener(Chapter3ExitOutro);
                outroAudiomaticStation.OnEnter.AddListener(CheckEnterBedTriggers);

                VariableManager.Instance.Set("clip chapter 3", "fresh");

                StartAudiomatic(outroAudiomaticStation);
            }
        }
    }

    public void Chapter3EnterTalkRadio(Sequence sequence)
    {
        if (TunerManager.Instance.TunedInto(sequence.program_id))
        {
            if (sequence.id == "26924978")
            {
                AchievementManager.Instance.Unlock("chapter3music");
            }
            else if (sequence.id == "34914058")
            {
                AchievementManager.Instance.Unlock("chapter3music");
            }
            else if (sequence.id == "93795384")
            {
                AchievementManager.Instance.Unlock("chapter3talk");

                outroAudiomaticStation = StationManager.Instance.AddStation("64699965", "outro1", 100.1f, true, StationManager.Instance.stations.Find(s => s.id == "3").staticData);

                outroAudiomaticStation.OnExit.AddListener(Chapter3ExitOutro);
                outroAudiomaticStation.OnEnter.AddListener(CheckEnterBedTriggers);

                VariableManager.Instance.Set("clip chapter 3", "talk");

                StartAudiomatic(outroAudiomaticStation);
            }
        }
    }

    public void Chapter3ExitOutro(Sequence sequence)
    {
        // The chapter only finishes when one of the final outro sequences leaves. Other outro
        // exits are ignored.
        if (sequence.id == "33981610" || sequence.id == "7808640" || sequence.id == "28506660")
        {
            AchievementManager.Instance.Unlock("chapter3completed");

            OutroTransitionScreen(delegate () {
                ChapterManager.Instance.LaunchChapter(nextChapterName, false);
            });
        }
    }

    public void Chapter3UploadHandler()
    {
        Station station = TunerManager.Instance.currentStation;

        if (station == null)
        {
            return;
        }

        // first let the ActionManager figure out if an upload even is supposed to be triggered
        if (!ActionManager.Instance.ActionEnabled(ActionManager.ActionType.Upload))
        {
            return;
        }

        // Remembers the variant only when a stabiliser is uploaded on the pickup.
        // Chapter3OnUploadingDone then turns this into the extended state.
        if (station.id == "6_1" || station.id == "6_2" || station.id == "6_3")
        {
            if (RecordManager.Instance.currentRecord.tags.Contains("STABILISER"))
            {
                pendingExtend = this.currentVariant;
            }
        }

        UploadManager.Instance.UploadHandler();
    }

    public void Chapter3OnRecordingDone()
    {
        // Once extended, recordings on the pickup are kept as they are, so the real broadcast can
        // be captured.
        if (pickupExtended)return;
        
        Station station = TunerManager.Instance.currentStation;

        // only do this on the pickup
        if (station == null || (station.id != "6_1" && station.id != "6_2" && station.id != "6_3")) return;
        
        // The recording is copied before it is changed, so the broadcast sequence it came from is
        // not altered.
        RecordManager.Instance.currentRecord = new Sequence(RecordManager.Instance.currentRecord);
        
        // Stabiliser recordings keep their tags so they can still trigger the extension. Every
        // other tag is dropped and replaced by SCRAMBLED alone.
        if (!(RecordManager.Instance.currentRecord.tags.Contains("STABILISER")))
        {
            RecordManager.Instance.currentRecord.tags = new List<string>();
            RecordManager.Instance.currentRecord.tags.Add("SCRAMBLED");
        }

        RecordManager.Instance.currentRecord.content = LocalizationManager.Instance.GetText("ingame-scrambled-broadcast");
    }

    /// <summary>
    /// Each completed stabiliser upload toggles the extended state. The first enters it, and a
    /// second restores the pending variant and resumes rotating.
    /// </summary>
    public void Chapter3OnUploadingDone()
    {              
        // if we're currently performing an extension upgrade, set the flag now that the upload has been completed
        if (pendingExtend != -1)
        {
            if (pickupExtended)
            {
                // step 2: we're back at original pickup
                pickupExtended = false;
                currentVariant = pendingExtend;
                // This makes the next elapsed-time check negative, which SwitchVariant treats as a
                // long gap, so the next loop switches at once.
                lastSwitch = 9999999f; // next loop will immediately switch back to variant
            }
            else
            {
                // step 1: Switch the extended variant
                pickupExtended = true;    
            }

            pendingExtend = -1;
        }      
    }

    public void Chapter3OnLoopHandler()
    {
        SwitchVariant();
    }
}
