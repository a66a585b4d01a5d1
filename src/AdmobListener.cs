/*
 * Logs interstitial load and close callbacks and passes each to the AdmobAds held in Impl, which
 * must be set first, as AdmobAds.Configure does when it adds this component.
 */
using UnityEngine;

public class AdmobListener : MonoBehaviour
{
	private Zenbevan.AdmobAds mImpl;

	//Events for Interstitials	
	public void OnInterstitialLoaded(string message)
	{
		Debug.Log("Interstitial loaded (" + message + ")");
		mImpl.OnInterstitialIsLoaded();
	}
	
	public void OnInterstitialClosed(string message)
	{
		Debug.Log("Interstitial closed (" + message + ")");
		mImpl.OnInterstitialIsClosed();
	}
	
	public Zenbevan.AdmobAds Impl {
		get {
			return this.mImpl;
		}
		set {
			mImpl = value;
		}
	}
}
