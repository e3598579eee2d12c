/*
 * Plays pooled one-shot sound effects and a single music track, and respects separate mute flags
 * for each. Start reads both settings from PlayerState.ins. PlayAudio then takes an idle
 * AudioSource from a pool and plays every matching clip entry on it. The pool grows lazily by
 * adding AudioSource components to this GameObject, up to audioCount sources.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so if several instances exist, the last one to wake is the one kept.
	/// </summary>
	public static AudioManager instance;

	public List<ClipInfor> listClip;
	private List<AudioSource> listAudio;

	private bool isMute = false;
	private bool isMusicMute = false;
	/// <summary>
	/// Upper bound on pooled effect sources; with 0 or less, GetAudioSource finds no source and no
	/// effect ever plays.
	/// </summary>
	public int audioCount; 
	[SerializeField]
	private AudioSource musicAudio; 
	// Use this for initialization
	void Awake ()
	{
		instance = this;
		listAudio = new List<AudioSource>();
	}

	void Start()
	{
		// For both settings, 1 means on and any other value mutes.
		SetSoundAudio(PlayerState.ins.GetSound());
		SetMusic(PlayerState.ins.GetMusic());
	}

	public void PlayAudio(AudioType audioType)
	{
		if(isMute)
		{
			return;
		}
		AudioSource audio = GetAudioSource();
		if(audio != null)
		{
			// No break: every entry with this type plays, and each one overwrites the shared
			// source volume.
			foreach (var clip in listClip) {
				if(clip.soundType == SoundType.Audio)
				{
					if(clip.type == audioType)
					{
						audio.volume = clip.volume;
						audio.PlayOneShot(clip.clip);
					}
				}
			}
		}
	}

	public void PlayMusic()
	{
		if(isMusicMute)
		{
			if(musicAudio.isPlaying)
			{
				musicAudio.Stop();
			}
			return;
		}
		// Play on a source that is already playing restarts the track from the beginning.
		musicAudio.Play();
	}

	private AudioSource GetAudioSource()
	{
		foreach (var audio in listAudio) {
			if(audio.isPlaying == false)
			{
				return audio;
			}
		}
		// When all sources are busy, the request is dropped. With audioCount 3 and three sources
		// playing, null is returned.
		if(listAudio.Count < audioCount)
		{
			var audio = gameObject.AddComponent<AudioSource>();
			listAudio.Add(audio);
			return audio;
		}

		return null;
	}

	public void SetMusic(int music)
	{
		if(music == 1)
		{
			isMusicMute = false;
			PlayMusic();
		}
		else
		{
			isMusicMute = true;
			PlayMusic();
		}
	}

	public void SetSoundAudio(int sound)
	{
		if(sound == 1)
		{
			isMute = false;
		}
		else
		{
			isMute = true ;
		}
	}
}

[System.Serializable]
public class ClipInfor
{
	public SoundType soundType;
	public AudioType type;
	public AudioClip clip;
	[Range(0f,1f)]
	public float volume;
}
