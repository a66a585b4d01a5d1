/*
 * Serializable data holding a music clip with its start time, fade seconds and volume.
 */
using System;
using UnityEngine;

[Serializable]
public class SongForLevel
{
	public AudioClip clip;
	public float startPosition;
	public float fadeSeconds;
	public float volume;
}
