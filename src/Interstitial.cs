/*
 * Promotional interstitial that stays open for at least minTimeUntilTouchsAreAllowed seconds after
 * it is enabled. After that, each frame it casts the first touch as a ray from the parent's
 * camera. When the ray hits this object, it opens the link for the current platform, hides the
 * parent and reports the interstitial as closed.
 */
using UnityEngine;

public class Interstitial : MonoBehaviour 
{
	public string iosLink;
	public string androidLink;
	public string wpLink;

	private float enabledTime;
	public float minTimeUntilTouchsAreAllowed = 1f;

	private void OnEnable()
	{
		// Reset on every enable, so the delay counts from each showing rather than the first.
		enabledTime = Time.realtimeSinceStartup;
	}

	private void Update() 
	{
		float dt = Time.realtimeSinceStartup - enabledTime;
		// With the default of 1, a touch 0.5 s after the interstitial appears is ignored.
		if (dt > minTimeUntilTouchsAreAllowed) 
		{
			if (Input.touchCount > 0) 
			{
				Vector2 pos = Input.GetTouch(0).position;
				OnTouch(new Vector3(pos.x, pos.y));
			}
		}
	}

	private void OnTouch(Vector3 pos)
	{
		RaycastHit hit;
		if (Physics.Raycast(transform.parent.camera.ScreenPointToRay (pos),out hit, Mathf.Infinity))
		{
			if(hit.transform==transform)
			{
				Debug.Log ("Show pro version!");
				// Each platform opens its own link; any other opens the Android one.
				if (Application.platform == RuntimePlatform.IPhonePlayer)
					Application.OpenURL(iosLink);
				else if (Application.platform == RuntimePlatform.WP8Player)
					Application.OpenURL(wpLink);
				else
					Application.OpenURL(androidLink);
				// Disable interstitial
				transform.parent.gameObject.SetActive(false);

				GameObject.Find("AdsManager").GetComponent<AdmobListener>().OnInterstitialClosed(string.Empty);
				
			}
		}   
	}
}
