/*
 * Renders the in-game screen each frame by pushing tuner, recording, upload, time-loop and
 * sequence state into the active InGameLayout. Start takes the landscape layouts, and Init then
 * picks one of them by control scheme. Update places all of its calls between PrepareFrame and
 * FinalizeFrame. The previous frame's station id, character id and tuning state are kept in
 * fields, so the bubble material and tip style change only when one of these changes.
 * FormatContent turns raw sequence text into the rich text the bubble shows.
 */
using DG.Tweening;
using UnityEngine;
using Sirenix.OdinInspector;
using System;
using System.Text.RegularExpressions;

/// <summary>
/// DisplayManager manages the visual UI of the game, including the backgrounds, text and the tuner's visuals.
/// </summary>
public class DisplayManager : MonoBehaviour
{
    private static DisplayManager instance;
    public static DisplayManager Instance => instance;

    /// <summary>
    /// The sequence is passed by ref, so a subscriber can replace what is shown this frame; it runs
    /// only when text is drawn, not while tuning.
    /// </summary>
    public delegate void AlterSequenceDelegate(ref Sequence sequence);
    public event AlterSequenceDelegate OnRenderSequence;


    [HideInInspector]
    public InGameLayout[] layouts;
    public InGameLayout[] portraitLayouts;
    public InGameLayout[] landscapeLayouts;
    private InGameLayout currentLayout;

    private string prevStationId = string.Empty;
    private string prevCharacterId = string.Empty;

    public BubbleStyleScriptableObject defaultBubbleStyle;
    public BubbleStyleScriptableObject whileTuningBubbleStyle;

    /// <summary>
    /// Index into the current bubble style's bubbleTips. It resets to 0 on a station or tuning
    /// change and advances, wrapping around, on a character change.
    /// </summary>
    private int currentTipIndex;

    public Color actionOutlineColor;
    public Color audiomaticOutlineColor;
    public Color timeloopOutlineColor;


    /// <summary>
    /// Starting at true makes the first frame with the tuner idle count as a tuning change, so the
    /// bubble material is applied on that frame.
    /// </summary>
    private bool wasTuning = true;

    public Sprite defaultBackgroundImage;
    public Sprite defaultLandscapeForegroundImage;
    public Sprite defaultPortraitForegroundImage;
    public GameObject chapterLoadingOverlay;

    private void Awake()
    {
        instance = this;
    }
    private void Start()
    {
        layouts = landscapeLayouts;
        Init();
    }
    public void Init()
    {

        // Gestures and Physical share layouts[0] and Buttons uses layouts[1], so the array needs
        // at least two entries.
        if (ActionManager.Instance.currentControlScheme == ActionManager.ControlScheme.Gestures || ActionManager.Instance.currentControlScheme == ActionManager.ControlScheme.Physical)
        {
            layouts[0].gameObject.SetActive(true);
            currentLayout = layouts[0];
            layouts[1].gameObject.SetActive(false);
        }
        else
        {
            layouts[1].gameObject.SetActive(true);
            currentLayout = layouts[1];
            layouts[0].gameObject.SetActive(false);
        }
        this.currentLayout.Init(defaultBubbleStyle);
    }
    public void SetBackgroundAndForeground(Sprite bg, Sprite fg)
    {
        if (bg == null) bg = defaultBackgroundImage;
        if (fg == null) fg = defaultLandscapeForegroundImage;
        currentLayout.SetBackgroundAndForeground(bg, fg);
    }

    private void Update()
    {
        currentLayout.PrepareFrame();

        this.currentLayout.UpdateTuner(wasTuning, TunerManager.Instance.isTuning);
        // forceRedrawNeedle is a one-shot request that is cleared as soon as it is served.
        if (TunerManager.Instance.forceRedrawNeedle)
        {
            currentLayout.ForceUpdateTuner();
            TunerManager.Instance.forceRedrawNeedle = false;
        }

        Station currentStation = TunerManager.Instance.currentStation;
        StationScriptableObject currentStationData = currentStation == null ? null : currentStation.staticData;
        string stationId = currentStationData == null ? null : currentStationData.id;


        BubbleStyleScriptableObject bubbleStyle = defaultBubbleStyle;
        if (currentStationData != null && currentStationData.bubbleStyle != null)
        {
            bubbleStyle = currentStationData.bubbleStyle;
        }
        // The tuning style overrides both the default style and the station's own style.
        if (TunerManager.Instance.isTuning) bubbleStyle = whileTuningBubbleStyle;

        if ((stationId != this.prevStationId) || (wasTuning != TunerManager.Instance.isTuning))
        {
            this.currentLayout.ApplyBubbleMaterial(bubbleStyle);
            this.currentTipIndex = 0;
            this.currentLayout.ApplyTipStyle(bubbleStyle.bubbleTips[this.currentTipIndex]);
        }

        this.prevStationId = stationId;

        currentLayout.UpdateActionStatus();

        // t rises from 0 to 1 over 0.8 s of real time after the latest fast-forward; 0.4 s after
        // it, t is 0.5.
        float t = Mathf.Clamp01((Time.realtimeSinceStartup - TimeLoopManager.Instance.latestFastForward) / 0.8f);
        currentLayout.UpdateActionIndicators(RecordManager.Instance.isListening, RecordManager.Instance.isRecording, UploadManager.Instance.isUploading, t, actionOutlineColor);

        Sequence currentSequence;
        // While listening, the record is shown with the station data of the record's program_id.
        // While recording, the record is shown with the tuned station's data. TryGetValue leaves
        // the data null if that program is unknown.
        if (RecordManager.Instance.isListening)
        {
            currentSequence = RecordManager.Instance.currentRecord;
            StaticDataManager.Instance.stations.TryGetValue(currentSequence.program_id, out currentStationData);
        }
        else if (RecordManager.Instance.isRecording)
        {
            currentSequence = RecordManager.Instance.currentRecord;
        }
        else
        {
            currentSequence = currentStation == null ? null : currentStation.currentSequence;
        }
        if (currentSequence != null && SequenceManager.Instance.LanguageMismatch)
        {
            // A replay's text-only version is looked up by the station's replayCache id, not by
            // the replay sequence's own id.
            if (currentSequence.isReplay)
            {
                currentSequence = SequenceManager.Instance.GetTextOnlySequence(currentStation.replayCache.sequence_id);
            }
            else
            {
                currentSequence = SequenceManager.Instance.GetTextOnlySequence(currentSequence.id);
            }
        }  
            CharacterScriptableObject currentCharacterData = null;
        // Text is drawn only when the tuner is idle and both a station and a sequence are present;
        // otherwise every text field is cleared.
        if (!TunerManager.Instance.isTuning && currentStation != null && currentSequence != null)
        {
            
            StaticDataManager.Instance.characters.TryGetValue(currentSequence.character, out currentCharacterData);

            if(OnRenderSequence != null) OnRenderSequence(ref currentSequence);

            if (currentStation != null && currentStation.audiomatic) this.currentLayout.ApplyAudiomaticStyle(true, audiomaticOutlineColor);
            else this.currentLayout.ApplyAudiomaticStyle(false, Color.clear);

            string stationName = currentStationData.name.GetLocalizedText();
            float frequency = currentStation.frequency;
            string characterName = currentCharacterData == null ? string.Empty : currentCharacterData.name.GetLocalizedText();
            string content = currentSequence.content;

            string typeName = string.Empty;
            string subName = string.Empty;
            string text = FormatContent(content);

            if (RecordManager.Instance.isListening)
            {
                typeName = LocalizationManager.Instance.GetText("ingame-recorded-clip");
                subName = string.Empty;
            }
            else
            {
                // Tutorial stations show their name without the frequency line.
                if (currentStation.id == "tuto1" || currentStation.id == "tuto2")
                {
                    typeName = stationName;
                    subName = string.Empty;
                }
                else
                {
                    typeName = stationName;
                    subName = "<nobr>" + frequency + " FM</nobr>";
                }

            }
            this.currentLayout.UpdateTexts(typeName, subName, characterName, text);


            string currentCharacterId = currentCharacterData == null ? string.Empty : currentCharacterData.id;
            if (currentCharacterId != this.prevCharacterId)
            {
                // Any change of character id, including to or from no character, moves to the next
                // tip; with three tips, index 2 wraps to 0.
                this.currentTipIndex = (this.currentTipIndex + 1) % bubbleStyle.bubbleTips.Length;
                this.currentLayout.ApplyTipStyle(bubbleStyle.bubbleTips[this.currentTipIndex]);
            }
            this.prevCharacterId = currentCharacterId;
        }
        else
        {
            this.currentLayout.UpdateTexts(string.Empty, string.Empty, string.Empty, string.Empty);
        }

        // Both are passed every frame, null included, so the layout also learns when no character
        // or station applies.
        this.currentLayout.SetCharacterData(currentCharacterData);
        this.currentLayout.SetStationData(currentStationData);

        // Timeloop style effects
        if (TimeLoopManager.Instance.loopTimeout != null && TimeLoopManager.Instance.loopTimeout.isRunning)
        {

            // Three phases of the loop timeout value. Up to 3.83 the bubble fades toward white.
            // From 3.83 to 4.83 the fourth argument drops from 1 to 0. After that the fifth
            // argument falls from 1 to 0 by 6.0.
            var elapsed = TimeLoopManager.Instance.loopTimeout.GetCurrentValue();
            // Example: an elapsed value of 1.0 gives a blend factor of 0.5 here, 4.33 gives a
            // fourth argument of 0.5, and 5.415 gives (5.415 - 4.83) / 1.17 = 0.5, so a fifth
            // argument of 0.5.
            if (elapsed <= 3.83f)
            {
                currentLayout.ApplyStyleForTimeloop(Color.Lerp(bubbleStyle.Background_Color, Color.white, Mathf.Clamp(elapsed * 0.5f, 0, 1)), timeloopOutlineColor, 20f, 1, Mathf.Clamp(elapsed * 0.5f, 0, 1));
            }
            else if (elapsed <= 4.83f)
            {
                currentLayout.ApplyStyleForTimeloop(Color.white, Color.clear, 0f, 1 - Mathf.Clamp((elapsed - 3.83f), 0, 1), 1);
            }
            else
            {
                currentLayout.ApplyStyleForTimeloop(Color.white, Color.clear, 0f, 0, 1 -Mathf.Clamp((elapsed - 4.83f) / (6f - 4.83f), 0, 1));
            }
        }
        else
        {
            // Outside a running loop timeout, the bubble keeps its style colour with a clear
            // outline.
            currentLayout.ApplyStyleForTimeloop(bubbleStyle.Background_Color, Color.clear, 1, 1, 0);
        }

        this.currentLayout.FinalizeFrame();
        // This is stored last so the next frame's comparisons see this frame's tuning state.
        wasTuning = TunerManager.Instance.isTuning;
    }

    /// <summary>
    /// Formats Bubble Text
    /// </summary>
    /// <param name="original"></param>
    public static string FormatContent(string original)
    {
        // Display closed captions.
        string adjustedContent = original;

        if (LocalizationManager.Instance.CurrentTextLocale == "Fr")
        {
            // French typography puts a no-break space before ?, ! and :, which keeps each mark on
            // the same line as its word.
            adjustedContent = adjustedContent.Replace(" ?", "\u00a0?").Replace(" !", "\u00a0!").Replace(" :", "\u00a0:");
        }

        // Square brackets and parentheses swap roles with the closed-caption setting: the kept
        // kind is shown styled inside square brackets, and the other is deleted with its contents.
        // The lazy match stops at the first closing mark, so brackets don't nest. Example with
        // captions on: "Hi [door slams] (whisper)" becomes "Hi <i><#f8ff8a>[door
        // slams]</color></i>" once the leftover trailing space is trimmed.
        if (LocalizationManager.Instance.closedCaptions)
        {
            adjustedContent = Regex.Replace(adjustedContent, @"(\[(.*?)\])", @"<i><#f8ff8a>[$2]</color></i>");
            adjustedContent = Regex.Replace(adjustedContent, @"(\((.*?)\))", string.Empty);
        }
        else
        {
            adjustedContent = Regex.Replace(adjustedContent, @"(\[(.*?)\])", string.Empty);
            adjustedContent = Regex.Replace(adjustedContent, @"(\((.*?)\))", @"<i><#f8ff8a>[$2]</color></i>");
        }
        // Text in curly braces is shown styled whatever the caption setting.
        adjustedContent = Regex.Replace(adjustedContent, @"(\{(.*?)\})", @"<i><#f8ff8a>[$2]</color></i>");
        adjustedContent = adjustedContent.Replace("♪", "<sprite=0>");
        // One pass turns each double space, such as one left by a removed bracket, into a single
        // space, so four spaces become two.
        adjustedContent = adjustedContent.Replace("  ", " ");
        adjustedContent = adjustedContent.Trim();

        return adjustedContent;
    }

}
