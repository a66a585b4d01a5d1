/*
 * Backend that only logs each call and its arguments instead of showing ads.
 */
using UnityEngine;

namespace Zenbevan
{
	internal class AdmobDummy : AdmobBase
	{

		public AdmobDummy(AdmobAds parent)
		{
			mParent = parent;
		}

		public override void Configure(string key)
		{
			Debug.Log("[AdmobBase] Configure: " + key);
		}
		
		public override void ShowBanner(AdsManager.HorizontalAnchor ha, AdsManager.VerticalAnchor va)
		{
			Debug.Log("[AdmobBase] ShowBanner: " + ha + "|" + va);
		}
		
		public override void PreloadInterstitial()
		{
			Debug.Log("[AdmobBase] PreloadInterstitial: ");
		}
		
		public override void ShowInterstitial()
		{
			Debug.Log("[AdmobBase] ShowInterstitial: ");
			// Reports the interstitial as closed at once, so code waiting for the close carries on
			// even though nothing was shown.
			mParent.OnInterstitialIsClosed();
		}

		public override void ShowVideo()
		{
			Debug.Log("[AdmobBase] ShowVideo: ");
		}
	}
}
