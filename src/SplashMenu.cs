/*
 * Loads saved game data, plays thunder on this object's AudioSource, and holds the splash for
 * splashseconds before loading nextScene. A held key ends it early once minTimePercentage of that
 * time has passed: with 2 seconds and 0.5, that is after one second. A splashseconds of zero or
 * less loads the next scene at once.
 */
using UnityEngine;
using System.Collections;

public class SplashMenu : MonoBehaviour 
{
	public float splashseconds = 2f;
	public float minTimePercentage = 0.5f;
	public string nextScene = "MainMenu";
	
	public AudioClip thunder;
	
	void Start()
	{
		Singleton<GameManager>.Instance.LoadGame();

		StartCoroutine(HideSplashScreen());
	}
	
	protected IEnumerator HideSplashScreen()
	{
		if(splashseconds > 0)
		{
			if(thunder != null){
				audio.clip = thunder;
				audio.loop = false;
				audio.Play();
			}
			
			float accumTime = 0f;
			while(accumTime <= 1f)
			{
				if(Input.anyKey && accumTime >= minTimePercentage)
					break;

				accumTime += Time.deltaTime / splashseconds;
				yield return null;
			}
		}
		Application.LoadLevel(nextScene);
	}
}
