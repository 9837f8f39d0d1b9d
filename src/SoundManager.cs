using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the scene's clips by name: one music track, sound effects and looped sounds, each on an
/// AudioSource of its own. ChangeVolume sets a clip's volume factor, at once or over time.
/// </summary>
public class SoundManager : MonoBehaviour
{
	private static SoundManager instance;

	public AudioClip[] Clips;

	private readonly Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();
	private readonly Dictionary<string, float> clipVolumes = new Dictionary<string, float>();
	private readonly Dictionary<string, float> playVolumes = new Dictionary<string, float>();
	private AudioSource music;
	private bool soundEnabled = true;
	private bool musicEnabled = true;

	public static SoundManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
			}
			return instance;
		}
	}

	public bool SoundEnabled
	{
		get { return soundEnabled; }
		set
		{
			soundEnabled = value;
			if(!value)
			{
				foreach(AudioSource source in sources.Values)
				{
					if(source != music)
					{
						source.Stop();
					}
				}
			}
		}
	}

	/// <summary>
	/// Switching music off stops the track; switching it on plays the last track again.
	/// </summary>
	public bool MusicEnabled
	{
		get { return musicEnabled; }
		set
		{
			musicEnabled = value;
			if(music != null)
			{
				if(value)
				{
					music.Play();
				}
				else
				{
					music.Stop();
				}
			}
		}
	}

	/// <summary>
	/// Plays the track, fading it in to the volume over fadeTime; the same track already playing goes on.
	/// </summary>
	public void PlayMusic(string clip, float volume, float fadeTime, bool loop = true)
	{
		AudioSource source = GetSource(clip);
		if(source == null || (source == music && source.isPlaying))
		{
			return;
		}
		if(music != null)
		{
			music.Stop();
		}
		music = source;
		music.loop = loop;
		playVolumes[clip] = volume;
		float clipVolume = GetClipVolume(clip);
		SetVolume(clip, 0f);
		ChangeVolume(clip, clipVolume, fadeTime);
		if(musicEnabled)
		{
			music.Play();
		}
	}

	public void PlaySfx(string clip, float volume = 1f)
	{
		Play(clip, volume, false);
	}

	public void PlaySound(string clip, bool loop = false)
	{
		Play(clip, 1f, loop);
	}

	public void StopSound(string clip)
	{
		AudioSource source = GetSource(clip);
		if(source != null)
		{
			source.Stop();
		}
	}

	/// <summary>
	/// Sets the clip's volume factor over time (0 means at once).
	/// </summary>
	public void ChangeVolume(string clip, float volume, float time)
	{
		float from = GetClipVolume(clip);
		if(time <= 0f)
		{
			SetVolume(clip, volume);
			return;
		}
		TransformManagerHelper.AnimateFloat(from, volume, time, delegate(float v) { SetVolume(clip, v); });
	}

	private void Play(string clip, float volume, bool loop)
	{
		AudioSource source = GetSource(clip);
		if(!soundEnabled || source == null)
		{
			return;
		}
		playVolumes[clip] = volume;
		SetVolume(clip, GetClipVolume(clip));
		source.loop = loop;
		source.Play();
	}

	private float GetClipVolume(string clip)
	{
		float v;
		return clipVolumes.TryGetValue(clip, out v) ? v : 1f;
	}

	private void SetVolume(string clip, float clipVolume)
	{
		clipVolumes[clip] = clipVolume;
		AudioSource source = GetSource(clip);
		float playVolume;
		if(source != null && playVolumes.TryGetValue(clip, out playVolume))
		{
			source.volume = playVolume * clipVolume;
		}
	}

	/// <summary>
	/// The clip's own AudioSource, made on first use; null when the scene has no clip of that name.
	/// </summary>
	private AudioSource GetSource(string clip)
	{
		AudioSource source;
		if(sources.TryGetValue(clip, out source))
		{
			return source;
		}
		foreach(AudioClip c in Clips)
		{
			if(c.name == clip)
			{
				source = gameObject.AddComponent<AudioSource>();
				source.clip = c;
				sources[clip] = source;
				return source;
			}
		}
		return null;
	}
}
