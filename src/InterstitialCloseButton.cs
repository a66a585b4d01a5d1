/*
 * Closes the interstitial when the first touch, cast from the parent's camera, hits this object:
 * it hides the parent and tells the AdsManager's AdmobListener, with no startup delay.
 */
using UnityEngine;

public class InterstitialCloseButton : ActionOnTouch
{
	private void Start()
	{}
	
	private void Update()
	{
		if (Input.touchCount > 0)
		{
				Vector2 pos = Input.GetTouch(0).position;
				OnTouch(new Vector3(pos.x, pos.y));
		}
	}

	private void OnTouch(Vector3 pos)
	{
		RaycastHit hit;
		if (Physics.Raycast(transform.parent.camera.ScreenPointToRay(pos),out hit, Mathf.Infinity))
		{
			if(hit.transform==transform)
			{
				Debug.Log ("Close ad");
				// Disable interstitial
				transform.parent.gameObject.SetActive(false);
				
				GameObject.Find("AdsManager").GetComponent<AdmobListener>().OnInterstitialClosed(string.Empty);
			}
		}
	}
}
