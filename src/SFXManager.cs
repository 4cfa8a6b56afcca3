using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Plays named sound effects on audio sources taken from a pool; each entry remembers only the
/// latest source spawned for it.
/// </summary>
public class SFXManager : MonoBehaviour {
    [System.Serializable]
    public struct SoundEffect {
        public string name;
        public AudioClip clip;
        public float volume;
        [HideInInspector]
        public AudioSource currentSource;
    }

    private static SFXManager instance;
    public SoundEffect[] soundEffects;
    private Dictionary<string, SoundEffect> soundEffectsDictionary = new Dictionary<string, SoundEffect>();
    public GameObjectPool audioSourcesPool;
    public AudioMixerGroup sfxMixerGroup;

    public static SFXManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake() {
        instance = this;

        // initialize the dictionary that maps names to sound effects
        foreach(SoundEffect soundEffect in soundEffects) {
            // Names must be unique: a duplicate name makes Add throw and aborts the rest of Awake,
            // including the pool reset.
            soundEffectsDictionary.Add(soundEffect.name, soundEffect);
        }

        // initialize the pool of audio sources
        audioSourcesPool = GetComponent<GameObjectPool>();
        audioSourcesPool.UnspawnAll();
    }

    public void Init() {
        // destroy any pooled audio source that might be left
        audioSourcesPool.UnspawnAll();
    }

    AudioSource SpawnSource(bool loop) {
        // Every Spawn is matched by an Unspawn: Free for one-shots, Stop for looping sources.
        var spawnedSourceObject = audioSourcesPool.Spawn();
        var sfxSource = spawnedSourceObject.GetComponent<AudioSource>();
        sfxSource.loop = loop;
        sfxSource.outputAudioMixerGroup = sfxMixerGroup;
        return sfxSource;
    }

    // free the audio source associated with this finite sfx after it's done playing
    IEnumerator Free(float duration, GameObject sfxSource) {
        // The extra 0.1 s keeps the source from returning to the pool before the clip's tail has
        // finished.
        yield return new WaitForSeconds(duration + 0.1f);
        audioSourcesPool.Unspawn(sfxSource);
    }

    /// <summary>
    /// Calling this twice before Stop stops the first looping source before starting the new one.
    /// </summary>
    public void PlayLooping(string name) {
        if(soundEffectsDictionary.TryGetValue(name, out SoundEffect sfx)) {
            Stop(name);
            AudioSource sfxSource = SpawnSource(true);
            sfx.currentSource = sfxSource;
            soundEffectsDictionary[name] = sfx; // update struct in dictionary
            sfx.currentSource.clip = sfx.clip;
            sfx.currentSource.volume = sfx.volume;
            sfx.currentSource.Play();
        } else {
            Debug.LogError("Sound effect " + name + " is missing !");
        }
    }

    public void Pause(string name) {
        if(soundEffectsDictionary.TryGetValue(name, out SoundEffect sfx)) {
            if(sfx.currentSource != null) {
                sfx.currentSource.Pause();
            }
        } else {
            Debug.LogError("Sound effect " + name + " is missing !");
        }
    }

    public void UnPause(string name) {
        if(soundEffectsDictionary.TryGetValue(name, out SoundEffect sfx)) {
            if(sfx.currentSource != null) {
                sfx.currentSource.UnPause();
            }
        } else {
            Debug.LogError("Sound effect " + name + " is missing !");
        }
    }

    /// <summary>
    /// Stop is a no-op when nothing is attached, so calling it twice is harmless.
    /// </summary>
    public void Stop(string name) {
        if(soundEffectsDictionary.TryGetValue(name, out SoundEffect sfx)) {
            if(sfx.currentSource != null) {
                sfx.currentSource.Stop();
                // A one-shot source goes back to the pool when its Free coroutine ends.
                if(sfx.currentSource.loop) audioSourcesPool.Unspawn(sfx.currentSource.gameObject);
                sfx.currentSource = null;
                soundEffectsDictionary[name] = sfx; // update struct in dictionary
            }
        } else {
            Debug.LogError("Sound effect " + name + " is missing !");
        }
    }

    public void Play(string name) {
        if(soundEffectsDictionary.TryGetValue(name, out SoundEffect sfx)) {
            // spawn a new sfxSource form the pool
            AudioSource sfxSource = SpawnSource(false);
            sfx.currentSource = sfxSource;
            soundEffectsDictionary[name] = sfx; // update struct in dictionary
            // PlayOneShot leaves the source's clip unset; the clip's own length drives when the
            // source is freed.
            sfx.currentSource.PlayOneShot(sfx.clip, sfx.volume);
            // This source stays recorded as currentSource after Free unspawns it, so Pause or Stop
            // on a finished one-shot acts on a pooled object.
            StartCoroutine(Free(sfx.clip.length, sfx.currentSource.gameObject));
        } else {
            Debug.LogError("Sound effect " + name + " is missing !");
        }
    }

    public AudioSource GetCurrentSource(string name) {
        if(soundEffectsDictionary.TryGetValue(name, out SoundEffect sfx)) {
            return sfx.currentSource;
        } else {
            Debug.LogError("Sound effect " + name + " is missing !");
            return null;
        }
    }

    public void PlayScheduled(string name, double startTime, bool looping) {
        if(soundEffectsDictionary.TryGetValue(name, out SoundEffect sfx)) {
            // spawn a new sfxSource form the pool
            AudioSource sfxSource = SpawnSource(looping);
            sfx.currentSource = sfxSource;
            soundEffectsDictionary[name] = sfx; // update struct in dictionary
            sfx.currentSource.clip = sfx.clip;
            sfx.currentSource.volume = sfx.volume;
            sfx.currentSource.PlayScheduled(startTime);
            // Looping scheduled sources are never freed here and need Stop; the free delay counts
            // from startTime.
            if(!looping) {
                StartCoroutine(Free(Mathf.Max(0f, (float)(startTime - AudioSettings.dspTime)) + sfx.clip.length, sfx.currentSource.gameObject));
            }
        } else {
            Debug.LogError("Sound effect " + name + " is missing !");
        }
    }

}
