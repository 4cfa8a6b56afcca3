/*
 * Holds the current chapter's sequences by id, plus an optional text-only set. While that set
 * exists, LanguageMismatch is true and GetTextOnlySequence reads from it. Lookups return null for
 * unknown ids.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SequenceManager : MonoBehaviour {
    private static SequenceManager instance;
    public static SequenceManager Instance { get { return instance; } }
    void Awake()
    {
        Debug.Log("Sequence Manager Awake");
        instance = this;
    }

    private Dictionary<string,Sequence> sequences = new Dictionary<string, Sequence>();
    
    // (At Chapter load, if chapter doesn't have all the language sequence files,it will only load Text-only sequences)
    private Dictionary<string,Sequence> textOnlySequences;

    public bool LanguageMismatch{
        get{
            return textOnlySequences!=null;
        }
    }
    
    /// <summary>
    /// Falls back to the main set when there is no mismatch, so callers can use this for any text
    /// lookup.
    /// </summary>
    public Sequence GetTextOnlySequence(string id){
        if(!LanguageMismatch){
            return Get(id);
        }
        Sequence s;
        if(textOnlySequences.TryGetValue(id,out s)){
            return s;
        }
        return null;
    }

    /// <summary>
    /// Clears both sets, which also ends any language mismatch until SetTextOnlySequences runs
    /// again.
    /// </summary>
    public void Init() {
        sequences = new Dictionary<string, Sequence>();
        textOnlySequences = null; 
    }
    
    /// <summary>
    /// Replaces the main set with the chapter's dictionary and leaves the text-only set as it is.
    /// </summary>
    public void SetSequences(Chapter chapter) {
        sequences = chapter.AsDictionary();
    }

    public void SetTextOnlySequences(Chapter chapter){
        textOnlySequences = chapter.AsDictionary();
    }

    void Update() {
    }
    public Sequence Get(string id) {
        Sequence s;
        if(sequences.TryGetValue(id,out s)){
            return s;
        }
        return null;
    }
    
}
