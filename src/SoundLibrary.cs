/*
 * Holds the audio clips for voice lines and beds, looked up by string key, behind a singleton set
 * in Awake. Voice clips come in as a whole dictionary and beds as a clip array keyed by clip name,
 * and both lookups return null on a miss.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundLibrary : MonoBehaviour {
    public delegate void AlterSequenceDelegate(ref Sequence sequence);
    private static SoundLibrary instance;

    public Dictionary<string, AudioClip> voiceAssetsDictionary = new Dictionary<string, AudioClip>();
    public Dictionary<string, AudioClip> bedAssetsDictionary = new Dictionary<string, AudioClip>();

    public event AlterSequenceDelegate OnGetVoice;

    public static SoundLibrary Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake() {
        instance = this;
    }

    void Start() {
    }

    public void UpdateVoiceDictionary(Dictionary<string, AudioClip> voiceAssetsDictionary) {
        this.voiceAssetsDictionary = voiceAssetsDictionary;
    }

    /// <summary>
    /// Subscribers to OnGetVoice get the sequence by ref and can change or replace it before the
    /// lookup. The key is the filename with every ".opus" and ".ogg" removed, so "intro.ogg" looks
    /// up "intro".
    /// </summary>
    public AudioClip GetVoice(Sequence sequence) {
        // call the chapter callbacks
        OnGetVoice?.Invoke(ref sequence);

        // get the voice clip
        if(voiceAssetsDictionary.TryGetValue(sequence.filename.Replace(".opus", string.Empty).Replace(".ogg", string.Empty), out AudioClip voice)) {
            return voice;
        }

        return null;
    }

    public void UpdateBedDictionary(AudioClip[] assets) {
        // Builds a fresh dictionary, so earlier beds are dropped, and two clips with the same name
        // make Add throw.
        bedAssetsDictionary = new Dictionary<string, AudioClip>();
        foreach(AudioClip clip in assets) {
            bedAssetsDictionary.Add(clip.name, clip);
        }
    }

    public AudioClip GetBed(string id) {
        if(bedAssetsDictionary.TryGetValue(id, out AudioClip bedClip)) {
            return bedClip;
        }

        return null;
    }
}
