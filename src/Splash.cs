using UnityEngine;
using System.Collections;

/// <summary>
/// Class to wait some seconds before loading the intro screen
/// </summary>
public class Splash : MonoBehaviour 
{
	public float timeToLoad = 1.0f;

	void Start ()
	{
		// Load Intro after some time
		StartCoroutine(LoadScreen(timeToLoad));
	}
	
	public IEnumerator LoadScreen(float time)
	{
		float t = 0.0f;
		// Scaled deltaTime is used, so a timeScale of zero stops the wait.
		while (t < time)
		{
			t += Time.deltaTime;
			yield return null;
		}
		// A scene named "Intro" must be in the build settings.
		Application.LoadLevel("Intro");
	}
}
