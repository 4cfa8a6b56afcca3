/*
 * A story sequence as read from JSON: text, character, audio filename and duration, flags, tags
 * and the transitions leading out of it. The JSON constructor uppercases the tags, and the copy
 * constructor shares its references with the original. GetOrderedTransitions returns the
 * transitions sorted by weight, highest first.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Sequence
{
    public string id;
    public string title;
    public string content;
    public string character;
    public bool isInterruption;
    public float interruptionSkip;
    public bool isReplay;
    public string filename;
    public float duration;
    public string program_id;
    public string setVariable;
    public List<string> tags;
    public Transition[] transitions;

    /// <summary>
    /// Json.NET matches these parameters to JSON keys by name.
    /// </summary>
    [JsonConstructor]
    public Sequence(string id, string title, string content, string character, bool isInterruption, float interruptionSkip, bool isReplay, string filename,
        float duration, string program_id, string setVariable,
        Transition[] transitions, List<string> tags)
    {
        this.id = id;
        this.title = title;
        this.content = content;
        this.character = character;
        this.isInterruption = isInterruption;
        this.interruptionSkip = interruptionSkip;
        this.isReplay = isReplay;
        this.filename = filename;
        this.duration = duration;
        this.program_id = program_id;
        this.setVariable = setVariable;
        this.transitions = transitions;
        this.tags = tags;

        // convert all tags to uppercase
        for (int i = 0; i < tags.Count; i++)
        {
            this.tags[i] = this.tags[i].ToUpper();
        }
    }

    /// <summary>
    /// Shallow copy: the transitions array and tags list are the same objects as the original's.
    /// </summary>
    public Sequence(Sequence original)
    {
        this.id = original.id;
        this.title = original.title;
        this.content = original.content;
        this.character = original.character;
        this.isInterruption = original.isInterruption;
        this.interruptionSkip = original.interruptionSkip;
        this.isReplay = original.isReplay;
        this.filename = original.filename;
        this.duration = original.duration;
        this.program_id = original.program_id;
        this.setVariable = original.setVariable;
        this.transitions = original.transitions;
        this.tags = original.tags;
    }

    public List<Transition> GetOrderedTransitions()
    {
        // Copies into a new list, so sorting leaves the array's order untouched. Weights 1, 5, 3
        // come out as 5, 3, 1, and equal weights have no guaranteed order.
        List<Transition> orderedTransitions = new List<Transition>(transitions);
        orderedTransitions.Sort((a, b) => Transition.SortByWeight(a, b));
        return orderedTransitions;
    }

    public override string ToString()
    {
        // Shows at most the first 30 characters of content; a null content throws here.
        return "Sequence " + id + " (" + content.Substring(0, Mathf.Min(content.Length, 30)) + ")";
    }
}
