/*
 * Fades the intro panel and its music out together, then notifies a target and deactivates itself.
 * hide starts the fade coroutine, which evaluates alphaFadeOut over normalized time from 0 to 1
 * across alphaFadeOutSeconds. Afterwards it sends messageOnFinish to target if one is set.
 */
using UnityEngine;
using System.Collections;

public class LogoIntroMenu : MonoBehaviour 
{
	public AnimationCurve alphaFadeOut;

	public float alphaFadeOutSeconds = 1f;

	public GameObject target;
	public string messageOnFinish;

	private UIPanel panel;
	private bool hiding;

	public AudioSource music;

	void Start () 
	{
		panel = gameObject.GetComponent<UIPanel>();
		if(panel == null)
			Debug.LogError("Intro panel not found!");
	}
	
	public void hide()
	{
		// hiding is set before the coroutine's first yield and is never cleared, so every later
		// call does nothing.
		if(hiding)
			return;

		StartCoroutine(alphaOutAndGo());
	}

	IEnumerator alphaOutAndGo() 
	{
		hiding = true;

		float accumTime = 0f;

		Singleton<GameManager>.Instance.SoundSystem.FadeMusic(music, alphaFadeOutSeconds, 0f, false);

		// Time is normalized: with alphaFadeOutSeconds = 2 it grows by 0.5 per second. The last
		// pass evaluates the curve slightly past 1.
		while(accumTime <= 1f)
		{
			accumTime += Time.deltaTime / alphaFadeOutSeconds;
			panel.alpha = alphaFadeOut.Evaluate(accumTime);
			yield return null;
		}

		if(target != null)
			target.SendMessage(messageOnFinish);

		gameObject.SetActive(false);
	}
}
