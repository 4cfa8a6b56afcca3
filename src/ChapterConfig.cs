/*
 * Holds the per-chapter setup shared by all chapter scenes. Start calls Init, which subclasses
 * override and must call first. Init picks the sequence document and voice bank for the current
 * locales, initialises the managers, and either restores a pending save or marks a checkpoint for
 * PostInit. After building its stations, a subclass calls RegisterBedTriggers and
 * RegisterHintTriggers, which attach the trigger checks as station enter and exit listeners. The
 * intro and outro transitions are DOTween sequences that fade canvas groups and change input
 * state.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using TMPro;
using DG.Tweening;
using Rewired;
using Newtonsoft.Json;
using System;

public abstract class ChapterConfig : MonoBehaviour
{
    #region Data Structures
    /// <summary>
    /// Start, Stop and Mute are applied when a sequence is entered; Unmute is applied when it
    /// exits.
    /// </summary>
    public enum BedTriggerType { Start, Stop, Mute, Unmute }

    [System.Serializable]
    public struct BedTrigger
    {
        public string station_id;
        public string sequence_id;
        public BedTriggerType type;
        /// <summary>
        /// The inspector shows bedName only for Start triggers; other types ignore it.
        /// </summary>
        [ShowIf("type", BedTriggerType.Start)]
        public string bedName;
    }

    [System.Serializable]
    public struct Document
    {
        public string language;
        public TextAsset file;
    }

    [System.Serializable]
    public struct VoiceBank
	{
        public string language;
        public VoiceBankScriptableObject voiceBankSO;
	}
    #endregion

    [TitleAttribute("Audio assets", "Integrating the audio assets happens here.", TitleAlignments.Left)]
    [InfoBoxAttribute("All the voice assets (= the audio file for each sequence) for this chapter need to be in this array. This includes the audio assets from the \"shared\" folder, like the audiomatic start and end beeps.")]
    public VoiceBank[] voiceBanks;
    [InfoBoxAttribute("All the beds that can be triggered during this chapter need to be in this array. This includes the shared beds, like the audiomatic background music.")]
    public AudioClip[] bedAssets;


	[TitleAttribute(".json documents for this chapter")]
    public Document[] documents;
	
	[TitleAttribute("Name of the SCENE that will be loaded when we attempt to get to the next chapter.")]
	public string nextChapterName;

	[TitleAttribute("Bed triggers for this chapter")]
    [InfoBoxAttribute("Start, Stop and Mute triggers happen when entering a Sequence. Unmute happens when exiting a sequence. On a same sequence, only two (at most one Enter and one Exit) triggers will be executed.")]
    public BedTrigger[] bedTriggers;

    [TitleAttribute("Hint triggers for this chapter")]
    public HintTrigger[] hintTriggers;

	[TitleAttribute("Transition screen elements")]
    public CanvasGroup transitionCanvasGroup;
    public CanvasGroup titleCanvasGroup;
    public TextMeshProUGUI transitionTitle;
    public string titleLocalizationKey;
    public string descriptionLocalizationKey;

	[TitleAttribute("Background and Foreground images")]
	public Sprite backgroundImage;
	public Sprite portraitForegroundImage;
	public Sprite landscapeForegroundImage;

	/// <summary>
	/// Set in Init and read by PostInit, so PostInit is only meaningful after Init has run.
	/// </summary>
	private bool saveCheckpointAfterInit = false;

	/// <summary>
	/// Registered on ChapterManager.OnExit by Init, so it runs when leaving the chapter.
	/// </summary>
	public abstract void Cleanup();

	virtual protected void Start()
    {
		Init();
    }

    /// <summary>
    /// Subclasses override this, call base.Init first, then add stations and finish with PostInit.
    /// </summary>
    protected virtual void Init()
	{
		//Register to event so that we can shutdown the chapter managers when navigating to another chapter.
		ChapterManager.Instance.OnExit.AddListener(Cleanup);

        // Load the correct document depending on language settings
        var documentTextAsset = Array.Find(documents, d => d.language == LocalizationManager.Instance.CurrentAudioLocale).file;

		if (documentTextAsset == null)
		{
            documentTextAsset = documents[0].file;
		}

		// The file holds a bare JSON array of sequences, so it is wrapped as the "sequences" field
		// of a Chapter object. Empty-string conditionTree values are turned into empty objects so
		// they deserialize as objects.
		var mainDocument = JsonConvert.DeserializeObject<Chapter>("{\"sequences\":" + documentTextAsset.text.Replace("\"conditionTree\":\"\"","\"conditionTree\":{}") + "}");


		//Important: these commands are in their own method because they can't be intialized within a Monobehaviour constructor
		// Initialize managers
		SequenceManager.Instance.Init();
		DisplayManager.Instance.Init();
		DisplayManager.Instance.SetBackgroundAndForeground(backgroundImage, landscapeForegroundImage);
		RecordManager.Instance.Init();
		StationManager.Instance.Init();
		TimeLoopManager.Instance.Init();
		TunerManager.Instance.Init();
		UploadManager.Instance.Init();
		ActionManager.Instance.Init();
		// Pausing stays blocked until the subclass clears it.
		ActionManager.Instance.preventPause = true;
		HintSystemManager.Instance.Init();

        // Shared by every chapter; station frequencies must match these values to be reachable.
        TunerManager.Instance.tunerStops = new float[]{85.3f, 91.5f, 95.7f, 100.1f, 105.9f, 110.1f};

		// The audio-locale document drives sequences; a text-locale document below is only layered
		// on when the two locales differ.
		SequenceManager.Instance.SetSequences(mainDocument);

        //If the chapter has a different locale for text, we load the correct document for text
        if(LocalizationManager.Instance.CurrentTextLocale != LocalizationManager.Instance.CurrentAudioLocale)
        {
            var textDocument = Array.Find(documents, d => d.language == LocalizationManager.Instance.CurrentTextLocale).file;

            if (textDocument == null)
            {
                Debug.LogWarning("Text language is set to " + LocalizationManager.Instance.CurrentTextLocale + " but this chapter has no document for this language. Falling back to the first document I can find...");
                textDocument = documents[0].file;
            }
            SequenceManager.Instance.SetTextOnlySequences(JsonConvert.DeserializeObject<Chapter>("{\"sequences\":" + textDocument.text.Replace("\"conditionTree\":\"\"", "\"conditionTree\":{}") + "}"));
        }

        // Same lookup and fallback as the documents: a missing language gives a null bank, and
        // then the first bank is used.
        var voiceBank = Array.Find(voiceBanks, b => b.language == LocalizationManager.Instance.CurrentAudioLocale).voiceBankSO;

        if(voiceBank == null)
		{
            Debug.LogWarning("Voice language is set to " + LocalizationManager.Instance.CurrentAudioLocale + " but this chapter has no voicebank for this language. Falling back to the first VoiceBank I can find...");
            voiceBank = voiceBanks[0].voiceBankSO;
        }

        SoundLibrary.Instance.UpdateVoiceDictionary(voiceBank.assetsDictionary);
        SoundLibrary.Instance.UpdateBedDictionary(bedAssets);

		DisplayManager.Instance.chapterLoadingOverlay.SetActive(false);

		// Restoring a save: variables are replaced wholesale, and a ProgressSave also brings back
		// the current record, uploads and triggered hints.
		if(ChapterManager.Instance.saveToRestore != null)
		{
			//Will not save the chapter checkpoint after the manager have initialized
			//Because we've restored a save, we want that save to remain the last checkpoint, not the one we just loaded.
			saveCheckpointAfterInit = false; 

			//Restore save variables
			var save = ChapterManager.Instance.saveToRestore;
			VariableManager.Instance.variables = save.variables;

			if(save is ProgressSave) //Restore progress save record and upload saves
			{
				var progressSave = (ProgressSave)ChapterManager.Instance.saveToRestore;

				if(progressSave.currentRecordId != null)
				{
					// Builds the record from the sequence with the saved id. A scrambled record
					// has its tags replaced by a single SCRAMBLED tag and its content replaced by
					// localized text.
					RecordManager.Instance.currentRecord = new Sequence(SequenceManager.Instance.Get(progressSave.currentRecordId));
					if(progressSave.currentRecordIsScrambled)
					{
						RecordManager.Instance.currentRecord.tags = new List<string>();
						RecordManager.Instance.currentRecord.tags.Add("SCRAMBLED");
						RecordManager.Instance.currentRecord.content = LocalizationManager.Instance.GetText("ingame-scrambled-broadcast");
					}
				}

				UploadManager.Instance.uploads = progressSave.uploads;

				HintSystemManager.Instance.triggeredHints = progressSave.triggeredHints;
				HintSystemManager.Instance.updateLatestHints = true;
			}

			// Cleared so the same save is not restored again on the next chapter load.
			ChapterManager.Instance.saveToRestore = null;
		}
		else
		{
			saveCheckpointAfterInit = true;
		}

		// Runs in both branches, after any restored uploads and record are in place.
		SaveManager.Instance.SaveProgress(); //Needed to save upload changes and if first chapter for record changes
	}

	public void PostInit()
	{
		// True only on a fresh load, so a restored save stays the latest checkpoint.
		if(saveCheckpointAfterInit)
		{
			SaveManager.Instance.SaveCheckpoint();
		}
	}

    /// <summary>
    /// Resets playback to time zero and forces the tuner onto the given station, with all input
    /// disabled and all other stations stopped.
    /// </summary>
    protected virtual void StartAudiomatic(Station station)
    {
        ActionManager.Instance.DisableAction(ActionManager.ActionType.All, true);
		StationManager.Instance.StopAll();
		TimeLoopManager.Instance.currentTime = 0;
		TunerManager.Instance.ForceStation(station);
		station.ResetOffset();
		station.playing = true;
    }

	public void CheckEnterBedTriggers(Sequence sequence)
	{
		// Replayed sequences fire no bed triggers.
		if(sequence.isReplay)
			return;

		// FindIndex returns the first match, so at most one enter trigger runs per sequence. The
		// bed is changed on the trigger's station_id, which need not be the station that raised
		// the event.
		var index = Array.FindIndex(bedTriggers, t => t.sequence_id == sequence.id && t.type != BedTriggerType.Unmute);
		if(index != -1)
		{
			var trigger = bedTriggers[index];
			var station = StationManager.Instance.stations.Find(s => s.id == trigger.station_id);

			if(trigger.type == BedTriggerType.Start)
			{
				station.StartBed(trigger.bedName);
			}
			else if(trigger.type == BedTriggerType.Stop)
			{
				station.StopBed();
			}
			else if(trigger.type == BedTriggerType.Mute)
			{
				station.MuteBed(true);
			}
		}
	}

	public void CheckExitBedTriggers(Sequence sequence)
	{
        if(sequence.isReplay)
            return;

		// Only Unmute triggers match here, so the type check below always passes when a match is
		// found.
		var index = Array.FindIndex(bedTriggers, t => t.sequence_id == sequence.id && t.type == BedTriggerType.Unmute);
		if(index != -1)
		{
			var trigger = bedTriggers[index];
			var station = StationManager.Instance.stations.Find(s => s.id == trigger.station_id);

			if(trigger.type == BedTriggerType.Unmute)
			{
				station.MuteBed(false);
			}
		}
	}

	public void RegisterBedTriggers()
	{
		// A station gets at most one exit and one enter listener, and only if some trigger names
		// its id. Stations added after this call get none.
		foreach(var station in StationManager.Instance.stations)
		{
			var unmuteIndex = Array.FindIndex(bedTriggers, t => t.station_id == station.id && t.type == BedTriggerType.Unmute);
			if(unmuteIndex != -1)
			{
				station.OnExit.AddListener(CheckExitBedTriggers);
			}

			var index = Array.FindIndex(bedTriggers, t => t.station_id == station.id && t.type != BedTriggerType.Unmute);
			if(index != -1)
			{
				station.OnEnter.AddListener(CheckEnterBedTriggers);
			}
		}
	}

	public void RegisterHintTriggers()
	{
		foreach(var station in StationManager.Instance.stations)
		{
			// Every station gets the hint check, unlike bed triggers, which are attached only
			// where configured.
			station.OnEnter.AddListener(CheckEnterHintTriggers);
		}
	}

    #region Triggers
	public void CheckEnterHintTriggers(Sequence sequence)
    {
        if(sequence.isReplay)
            return;

        // Hints only fire for the program the player is actually tuned to.
        if(!TunerManager.Instance.TunedInto(sequence.program_id))
            return;

		// Only the first hint trigger for a sequence is used.
		var index = Array.FindIndex(hintTriggers, t => t.sequence_id == sequence.id);
		if(index != -1)
		{
			var trigger = hintTriggers[index];
            HintSystemManager.Instance.TriggerHint(trigger);
		}
	}
    #endregion

	/// <summary>
	/// Timeline totals 4.5 s: title fades in over 1 s, then title and description are spoken, then
	/// a 2 s hold, a 0.25 s title fade-out, a 0.25 s gap and a 1 s overlay fade. Then the overlay
	/// is hidden, actions are enabled and done runs.
	/// </summary>
	public void IntroTransitionScreen(TweenCallback done)
    {
        transitionCanvasGroup.gameObject.SetActive(true);
        titleCanvasGroup.gameObject.SetActive(true);
        titleCanvasGroup.alpha = 0;

        DG.Tweening.Sequence transitionSeq = DOTween.Sequence();

        transitionSeq.Append(titleCanvasGroup.DOFade(1, 1f));
        transitionSeq.AppendCallback(()=> 
        {
            UAP_AccessibilityManager.Say(LocalizationManager.Instance.GetText(titleLocalizationKey) + ": " + LocalizationManager.Instance.GetText(descriptionLocalizationKey), true, true, UAP_AudioQueue.EInterrupt.Elements);
        });
        transitionSeq.AppendInterval(2);
        transitionSeq.Append(titleCanvasGroup.DOFade(0, 0.25f));
        transitionSeq.AppendInterval(0.25f);
        transitionSeq.Append(transitionCanvasGroup.DOFade(0, 1f));
        transitionSeq.AppendCallback(() => { transitionCanvasGroup.gameObject.SetActive(false); });
        transitionSeq.AppendCallback(() => { ActionManager.Instance.EnableAction(ActionManager.ActionType.All, false); });
        transitionSeq.AppendCallback(done);
	}
    /// <summary>
    /// Disables input at once, then fades the overlay from 0 to fully opaque over 2 s and leaves it
    /// shown before calling done.
    /// </summary>
    public void OutroTransitionScreen(TweenCallback done)
    {
		transitionCanvasGroup.gameObject.SetActive(true);
		transitionCanvasGroup.alpha = 0;
		titleCanvasGroup.gameObject.SetActive(false);

		ActionManager.Instance.DisableAction(ActionManager.ActionType.All, false);

        DG.Tweening.Sequence transitionSeq = DOTween.Sequence();
        transitionSeq.Append(transitionCanvasGroup.DOFade(1, 2f));
        transitionSeq.AppendCallback(done);
    }
}
