/*
 * Pairs a voice AudioSource with a bed AudioSource and gates their playback with a hearable flag
 * and a list of named locks for each source. The resume paths play a source only when it is
 * enabled, has a clip, has no locks and the group is hearable. Stop and Pause ignore both the
 * locks and the flag. Init clears the locks and clips, and RouteToMixer sends each source to the
 * matching group of a mixer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

//node class for AudioSrc to intake and reference across the scripts
public class AudioGroup : MonoBehaviour
{
	public AudioMixer outputMixer;


	public AudioSource voiceSource;
	public AudioSource bedSource;
	bool hearable=false;

	public List<string> voiceLocks=new List<string>();
	public List<string> bedLocks=new List<string>();

	float volume=1;

	public bool Hearable
	{
		get{return hearable;}
	}

	public void Init()
	{
        voiceLocks = new List<string>();
        bedLocks = new List<string>();
        voiceSource.clip = null;
        bedSource.clip = null;
        Stop();
    }

    public void RouteToMixer(AudioMixer mixer)
    {
        outputMixer = mixer;
        // FindMatchingGroups returns an array of matches, so [0] takes the first group whose path
        // matches and throws if the mixer has none.
        voiceSource.outputAudioMixerGroup = outputMixer.FindMatchingGroups("Voice")[0];
        bedSource.outputAudioMixerGroup = outputMixer.FindMatchingGroups("Bed")[0];
    }


	//to be used for hiding/unhiding bundled stations that belong to the same radio program
	public void SetHearable(bool v,float bedOffset,float voiceOffset)
	{
		// Only a change of state does anything; passing the current value ignores the offsets. The
		// flag is set before Resume because Resume returns early while hearable is false.
		if(!hearable && v==true)
		{
			hearable=v;
			Resume(bedOffset,voiceOffset);
			return;
		}
		if(hearable && v==false)
		{
			hearable=v;
			Pause();
			return;
		}
	}




	public void SetVolume(float v)
	{
		voiceSource.volume=v;
		bedSource.volume=v;
	}

	public enum SourceType
	{
		Voice,
		Bed
	}
	AudioSource GetSource(SourceType type)
	{
		switch(type)
		{
			case SourceType.Voice:
				return voiceSource;
			case SourceType.Bed:
				return bedSource;
			default:
				return null;
		}
	}

	List<string> GetSourceLocks(SourceType type)
	{
		switch(type)
		{
			case SourceType.Voice:
				return voiceLocks;
			case SourceType.Bed:
				return bedLocks;
			default:
				return null;
		}
	}

	public void StopSource(SourceType type)
	{
		var source=GetSource(type);
		if(source.enabled==false){return;}
		if(source.clip==null){return;}
		source.Stop();
	}

	public void ResumeSource(SourceType type,float offset=0)
	{
		var source=GetSource(type);
		if(source.enabled==false){return;}
		if(hearable==false){return;}
		if(source.clip==null){return;}
		if(GetSourceLocks(type).Count>0){return;}
		// Mathf.Repeat wraps the offset into the clip length, e.g. offset 130 on a 60 s clip
		// starts at 10 s, and -5 starts at 55 s.
		source.time=Mathf.Repeat(offset,source.clip.length);
		source.Play();
	}

	void PauseSource(SourceType type)
	{
		var source=GetSource(type);
		if(source.enabled==false){return;}
		if(source.clip==null){return;}
		source.Pause();
	}

	public void Stop()
	{
		StopSource(SourceType.Bed);
		StopSource(SourceType.Voice);
	}

	public void Resume(float bedOffset=0,float voiceOffset=0)
	{
		if(hearable==false){return;}
		ResumeSource(SourceType.Bed,bedOffset);
		ResumeSource(SourceType.Voice,voiceOffset);
	}

	public void Pause()
	{
		PauseSource(SourceType.Bed);
		PauseSource(SourceType.Voice);
	}

	public void SetVoice(AudioClip voice)
	{
		if(voiceSource.enabled==false){return;}
		voiceSource.clip=voice;
	}






	public void SetBedLock(string lockName,bool value,float bedOffset=0)
	{
		if(bedSource.enabled==false){return;}
		if(value)
		{
			// Locks are a plain list, so adding the same name twice needs two removals before the
			// bed can resume.
			bedLocks.Add(lockName);
			PauseSource(SourceType.Bed);
		}
		else
		{
			bedLocks.Remove(lockName);
			// Unlocking resets bed volume to 1, replacing any value from SetVolume.
			bedSource.volume=1;
			ResumeSource(SourceType.Bed,bedOffset);
		}
	}

	public void SwitchBed(AudioClip bed)
	{
		if(bedSource.enabled==false){return;}
		// The new clip is not started here; a later Resume or ResumeSource plays it.
		StopSource(SourceType.Bed);
		bedSource.clip=bed;
	}
}
