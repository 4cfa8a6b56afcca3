/*
 * Holds a chapter's sequences as loaded from JSON, plus fields that the JSON serializer skips, and
 * builds a lookup from sequence id on first request.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine.Events;

[System.Serializable]
public class Chapter
{
    public Sequence[] sequences;
    public Dictionary<string, Sequence> sequencesDictionary;
    [JsonIgnore] public string name;
    [JsonIgnore] public string next;
    [JsonIgnore] public UnityEvent OnEnter;
    [JsonIgnore] public string sceneName;

    /// <summary>
    /// Builds the id lookup once and caches it, so later calls return it unchanged even if
    /// sequences is edited. A duplicate id makes Add throw, and a null sequences array throws when
    /// iterated.
    /// </summary>
    public Dictionary<string, Sequence> AsDictionary()
    {
        if(sequencesDictionary == null)
        {
            sequencesDictionary = new Dictionary<string, Sequence>();
            foreach (var sequence in sequences)
            {
                sequencesDictionary.Add(sequence.id, sequence);
            }
        }
        return sequencesDictionary;
    }
}
