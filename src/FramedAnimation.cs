/*
 * Cycles the renderer's material texture through the frames array at fps frames per second, using
 * a coroutine started in Start that wraps back to the first frame after the last.
 */
using UnityEngine;
using System.Collections;

public class FramedAnimation : MonoBehaviour {
	
	public int fps = 8;
	public Texture[] frames;
	private int currentFrame;
	private bool isPlaying;
	// Use this for initialization
	void Start ()
	{
		if(frames.Length == 0)
		{
			Debug.LogWarning("Framed animation with 0 frames! Not reproducing");
		}
		else
		{
			StartCoroutine(Animate());
		}
	}
	
	IEnumerator Animate()
	{
		isPlaying = true;
		// 1f forces float division; the default of 8 gives 0.125 seconds per frame.
		float waitingTime = 1f / fps;
		
		while(isPlaying)
		{
			renderer.material.mainTexture = frames[currentFrame];
			
			yield return new WaitForSeconds(waitingTime);
			
			currentFrame = (currentFrame + 1) % frames.Length;
		}
	}
	
	public bool IsPlaying
	{
		get{return isPlaying;}
		set{ isPlaying = value;}
	}
}
