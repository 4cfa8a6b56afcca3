/*
 * Plays a startup logo: it picks a random whisper clip and visualizer texture, then uses timed
 * Invoke calls to fade in the canvas, play the voice, schedule the menu loop and fire exitEvent
 * after the start sound ends.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class AudioLogo : MonoBehaviour
{
	[System.Serializable]
	public struct Whisper
	{
		public AudioClip voiceClip;
		public Texture visualizerTexture;
	}

	public AudioSource sfxStart;
	public Whisper[] whispers;
	public AudioSource voice;
	public FakeBarVisualizerMaterialModifier visualizer;
	public CanvasGroup canvasGroup;

	public UnityEvent exitEvent;

	[Sirenix.OdinInspector.Button]
	public void Launch()
	{
		gameObject.SetActive(true);
        Whisper selectedWhisper = whispers[Random.Range(0, whispers.Length)];
        voice.clip = selectedWhisper.voiceClip;
        visualizer.Animation_Gradient = selectedWhisper.visualizerTexture;
        canvasGroup.alpha = 0;
        sfxStart.PlayScheduled(AudioSettings.dspTime);
        // Invoke finds each method by its name string, so renaming one of these methods drops its
        // step without a compile error.
        Invoke("ScheduleMainMenuLoop", 2f);
        Invoke("FadeIn", 0.1f);
        Invoke("PlayVoice", 1.0f);
        Invoke("Exit", sfxStart.clip.length + 0.1f);
    }

    void ScheduleMainMenuLoop()
    {
        // The start time is the unplayed rest of the start sound, e.g. 2 s into a 5 s clip
        // schedules the loop 3 s ahead on the DSP clock.
        SFXManager.Instance.PlayScheduled("menuAmbientLoop", AudioSettings.dspTime + (sfxStart.clip.length - sfxStart.time), true);
    }

    void FadeIn()
    {
    	canvasGroup.DOFade(1,0.4f);
    }

    void PlayVoice()
    {
    	visualizer.ResetAnimation();
    	voice.Play();
    }

    void Exit()
    {
    	exitEvent.Invoke();
    }
}
