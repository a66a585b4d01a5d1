using System.Collections;
using UnityEngine;

/// <summary>
/// Plays effects and music following GameManager's settings.
/// </summary>
public class SoundSystem
{
	/// <summary>
	/// The source PlayMusic set up last; OptionsMenu pauses and resumes it.
	/// </summary>
	public AudioSource LastAudioPlayingMusic { get; private set; }

	/// <summary>
	/// Plays the effect when effects are on; a missing source (no AudioSource on the caller's
	/// object) plays nothing.
	/// </summary>
	public void PlayFX(AudioSource source, AudioClip clip, bool oneShot)
	{
		if (!GameManager.Instance.Settings.effects || source == null)
		{
			return;
		}
		if (oneShot)
		{
			source.PlayOneShot(clip);
		}
		else
		{
			source.clip = clip;
			source.Play();
		}
	}

	/// <summary>
	/// Sets the source up and remembers it even when music is off, so turning music on can resume it.
	/// </summary>
	public void PlayMusic(AudioSource source, AudioClip clip, float startTime, float volume, bool loop)
	{
		source.clip = clip;
		source.time = startTime;
		source.volume = volume;
		source.loop = loop;
		LastAudioPlayingMusic = source;
		if (GameManager.Instance.Settings.music)
		{
			source.Play();
		}
	}

	/// <summary>
	/// Moves the volume to targetVolume over the seconds (scaled time), then stops the source if asked.
	/// The fade ends once its source is playing another clip.
	/// </summary>
	public void FadeMusic(AudioSource source, float seconds, float targetVolume, bool stop)
	{
		GameManager.Instance.StartCoroutine(Fade(source, seconds, targetVolume, stop));
	}

	IEnumerator Fade(AudioSource source, float seconds, float targetVolume, bool stop)
	{
		float startVolume = source.volume;
		float elapsed = 0f;
		AudioClip clip = source.clip;
		while (elapsed < seconds)
		{
			elapsed += Time.deltaTime;
			source.volume = Mathf.Lerp(startVolume, targetVolume, elapsed / seconds);
			yield return null;
			if (source.clip != clip)
			{
				yield break;
			}
		}
		source.volume = targetVolume;
		if (stop)
		{
			source.Stop();
		}
	}
}
