/*
 * Plays one random clip from sounds through this object's AudioSource when an animation event
 * calls it.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlaySoundOnEvent : MonoBehaviour {

	public AudioClip[] sounds;

	public void AnimationEventOccured() {
		int idx = Random.Range(0,sounds.Length);
		Singleton<GameManager>.Instance.SoundSystem.PlayFX(audio,sounds[idx],true);
	}
	
}
