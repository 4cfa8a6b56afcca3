using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Handles the in-game audio settings.
/// </summary>
    public class AudioMixerSettingsManager : MonoBehaviour
    {
        /// <summary>
        /// Reference to the in-game mixer.
        /// </summary>
        public AudioMixer mainMixer;
        /// <summary>
        /// Last Awake wins.
        /// </summary>
        private static AudioMixerSettingsManager instance;
    
        /// <summary>
        /// Accessor to the AudioMixerSettingsManager
        /// </summary>
        public static AudioMixerSettingsManager Instance => instance;

        private void Awake()
        {
            instance = this;
        }
        void Start()
        {
            // Volumes are restored only when previously saved; otherwise the mixer keeps its
            // authored values.
            if (PlayerPrefs.HasKey("StationsVolume"))
                Set("StationsVolume", PlayerPrefs.GetFloat("StationsVolume"));

            if (PlayerPrefs.HasKey("SFXVolume"))
                Set("SFXVolume", PlayerPrefs.GetFloat("SFXVolume"));
        }
        /// <summary>
        /// Sets an audio mixer parameter
        /// </summary>
        public void Set(string parameter, float value)
        {
            // The mixer takes decibels, so the linear slider value is converted with 20·log10. For
            // example, 1 gives 0 dB, 0.5 gives about -6 dB, and 0 gives negative infinity. The
            // linear value is what gets persisted.
            mainMixer.SetFloat(parameter, Mathf.Log10(value) * 20);
            PlayerPrefs.SetFloat(parameter, value);
        }


    }
