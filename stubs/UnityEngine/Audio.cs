// Stand-in for UnityEngine's audio (AudioClip, AudioSource, AudioSettings) and UnityEngine.Audio
// (AudioMixer, AudioMixerGroup): no sound is made; clips have a name and a length, sources keep
// their play position advancing with the frames and stop at the clip's end, and every start is
// reported to the engine so the start can print it. Written for this project; not Unity's code.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A blank clip: its length is lengthSamples / frequency seconds.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public static class AudioSettings
    {
        /// <summary>
        /// Unity's dspTime follows the audio system's sample clock, while this stub returns
        /// Time.realtimeSinceStartup instead.
        /// </summary>
        public static double dspTime { get { return Time.realtimeSinceStartup; } }
    }

    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> active = new List<AudioSource>();

        public AudioClip clip;
        /// <summary>
        /// A plain field here, so values outside 0..1 stay as set, while Unity's volume property
        /// clamps to that range.
        /// </summary>
        public float volume = 1f;
        public bool loop;
        public AudioMixerGroup outputAudioMixerGroup;
        public float time { get; set; }
        bool playing, paused;
        double scheduledAt = -1;
        readonly List<float> oneShotsLeft = new List<float>();

        public bool isPlaying { get { return playing && !paused; } }

        public void Play()
        {
            if (clip == null) return;
            if (time >= clip.length) time = 0;
            playing = true;
            paused = false;
            scheduledAt = -1;
            Track();
            Engine.RaiseAudioStarted(this, clip);
        }

        public void PlayScheduled(double time)
        {
            if (clip == null) return;
            if (time <= AudioSettings.dspTime) { this.time = 0; Play(); return; }
            scheduledAt = time;
            Track();
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            if (oneShot == null) return;
            oneShotsLeft.Add(oneShot.length);
            Track();
            Engine.RaiseAudioStarted(this, oneShot);
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            scheduledAt = -1;
            time = 0;
            oneShotsLeft.Clear();
        }

        public void Pause() { if (playing) paused = true; }
        public void UnPause() { paused = false; }

        void Track() { if (!active.Contains(this)) active.Add(this); }

        internal static void AdvanceAll(float deltaTime)
        {
            foreach (AudioSource s in active.ToList())
            {
                if (s.destroyed) { active.Remove(s); continue; }
                if (s.scheduledAt >= 0 && AudioSettings.dspTime >= s.scheduledAt) { s.time = 0; s.Play(); continue; }
                if (s.paused) continue;
                for (int i = 0; i < s.oneShotsLeft.Count; i++) s.oneShotsLeft[i] -= deltaTime;
                s.oneShotsLeft.RemoveAll(t => t <= 0);
                if (s.playing && s.clip != null)
                {
                    s.time += deltaTime;
                    if (s.time >= s.clip.length)
                    {
                        if (s.loop && s.clip.length > 0) s.time %= s.clip.length;
                        else { s.playing = false; s.time = 0; }
                    }
                }
                if (!s.playing && s.scheduledAt < 0 && s.oneShotsLeft.Count == 0) active.Remove(s);
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    /// <summary>A mixer with named groups and exposed float parameters.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();

        public AudioMixer(string name, params string[] groupNames)
        {
            this.name = name;
            foreach (string g in groupNames) groups.Add(new AudioMixerGroup { name = g });
        }

        /// <summary>
        /// Every name is stored and true returned, unlike Unity, which returns false for a
        /// parameter the mixer doesn't expose.
        /// </summary>
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
        public AudioMixerGroup[] FindMatchingGroups(string subPath) { return groups.Where(g => g.name.Contains(subPath)).ToArray(); }
    }
}
