/*
 * Tracks which hints the player has unlocked, one entry per priority, and exposes the most recent
 * run of three consecutive priorities for display and voice playback. TriggerHint adds an entry
 * and marks the cached run stale. GetLatestHints then recomputes the run on its next read, so
 * HintsAvailable, DisplayHint and PlayHints all see the same three hints. SaveManager stores the
 * triggered list itself when progress is saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HintSystemManager : MonoBehaviour
{
    private static HintSystemManager instance;
    public static HintSystemManager Instance { get { return instance; } }
    public bool updateLatestHints = false;
    /// <summary>
    /// Holds at most one entry per priority; its order is arbitrary until GetLatestHints sorts it
    /// in place.
    /// </summary>
    public List<HintTrigger> triggeredHints = new List<HintTrigger>();
    /// <summary>
    /// Either empty or exactly three entries with consecutive priorities, as built by
    /// GetLatestHints.
    /// </summary>
    public List<HintTrigger> latestHints = new List<HintTrigger>();
    public AudioSource voiceSource;

    private IEnumerator playHintsCoroutine;

    private void Awake()
    {
        instance = this;     
    }

    public bool HintsAvailable {
        get{
            return (GetLatestHints().Count>0);
        }
    }

    public void Init(){
        triggeredHints = new List<HintTrigger>();
        latestHints = new List<HintTrigger>();
        updateLatestHints = false;
        playHintsCoroutine = null;
    }

    /// <summary>
    /// A trigger whose priority is already present is ignored, so triggering it again saves
    /// nothing. A new HintTrigger is stored rather than the caller's object.
    /// </summary>
    public void TriggerHint(HintTrigger trigger){
          if(!triggeredHints.Exists(t=> t.priority==trigger.priority)){
              triggeredHints.Add(new HintTrigger(trigger.sequence_id,trigger.priority));
              updateLatestHints = true;
              SaveManager.Instance.SaveProgress();
          }
    }

    /// <summary>
    /// Finds the last run of three consecutive priorities in the sorted list. Example: priorities
    /// 1,2,3,5 give streak lengths 1,2,3,1, so lastStreakEnd is 2 and the result is 1,2,3.
    /// Priorities 1 to 5 keep the streak at 3 from index 2 on, so it ends at index 4 and the result
    /// is 3,4,5. With no such run the result is empty.
    /// </summary>
    public List<HintTrigger> GetLatestHints(){
        if(updateLatestHints){
            triggeredHints.Sort(delegate(HintTrigger t1, HintTrigger  t2) { return t1.priority.CompareTo(t2.priority);});
            // Starting at 0 means a list beginning at priority 1 scores its first entry as one step;
            // an entry after a gap starts a new run of one.
            int lastPriority = 0;
            int lastStreakEnd = -1; // will be highest index of streak end
            int streakLength = 0;  // current streak length
            for(int i=0;i<triggeredHints.Count;i++){
                if(triggeredHints[i].priority==lastPriority+1){
                    streakLength = Math.Min(streakLength+1,3);                    
                    if(streakLength >= 3){
                        lastStreakEnd = i;
                    }
                }else{
                    streakLength  = 1;
                }
                lastPriority = triggeredHints[i].priority;
            }
            List<HintTrigger> result = new List<HintTrigger>();
            if(lastStreakEnd >=0){
                // lastStreakEnd is at least 2 here, since a streak of three needs three entries.
                result = triggeredHints.GetRange(lastStreakEnd-2,3);
            }
            updateLatestHints = false;
            latestHints = result;
        }
        return latestHints;
    }

    /// <summary>
    /// hintIndex must lie in 0..2 while hints are available. The text-only lookup lets the text
    /// show even when the chapter's language files are incomplete. An unknown character gives an
    /// empty name drawn in white.
    /// </summary>
    public void DisplayHint(TextMeshProUGUI characterText,TextMeshProUGUI contentText,int hintIndex){
        Sequence s = SequenceManager.Instance.GetTextOnlySequence(GetLatestHints()[hintIndex].sequence_id);
        CharacterScriptableObject character = null;
        StaticDataManager.Instance.characters.TryGetValue(s.character, out character);
        string characterName = character == null ? string.Empty : character.name.GetLocalizedText();
        string content = DisplayManager.FormatContent(s.content);
        characterText.text = characterName;
        contentText.text = content;
        characterText.color = character != null ? character.colorLight : Color.white;
    }

    /// <summary>
    /// Stops the previously started playback first, so a replay cuts it off instead of running
    /// alongside it.
    /// </summary>
    public void PlayHints(){
        StopHints();
        playHintsCoroutine = PlayHintsCoroutine();
        StartCoroutine(playHintsCoroutine);
    }

    public void StopHints(){
        if(playHintsCoroutine!= null){
            StopCoroutine(playHintsCoroutine);
            voiceSource.Stop();
        }
    }

    /// <summary>
    /// Reads indices 0 to 2 of the latest hints, so it expects HintsAvailable to be true. Each clip
    /// plays in full, then half a second passes before the next one starts.
    /// </summary>
    IEnumerator PlayHintsCoroutine(){
        voiceSource.Stop();
        for(int i=0;i<3;i++){
            Sequence s = SequenceManager.Instance.Get(GetLatestHints()[i].sequence_id);
            AudioClip clip = SoundLibrary.Instance.GetVoice(s);
            voiceSource.clip = clip;
            voiceSource.Play();
            yield return new WaitForSeconds(clip.length+0.5f);
        }
    }
    
}
