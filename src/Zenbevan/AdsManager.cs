using UnityEngine;

namespace Zenbevan
{
	/// <summary>
	/// Entry point for ads; forwards to its AdmobAds and reports interstitial closes
	/// </summary>
	public class AdsManager : Singleton<AdsManager>
	{
		public enum HorizontalAnchor
		{
			Left,
			Center,
			Right
		}

		public enum VerticalAnchor
		{
			Top,
			Center,
			Bottom
		}

		public string adsUnitId;

		public event System.Action OnInterstitialClosed;

		private AdmobAds ads;

		/// <summary>
		/// Runs after Singleton.Awake has set the instance, which the AdmobAds constructor uses.
		/// </summary>
		protected override void OnAwake()
		{
			// Interstitial and InterstitialCloseButton find the object by this name.
			name = "AdsManager";
			ads = new AdmobAds(adsUnitId);
		}

		public void ShowInterstitial()
		{
			ads.ShowInterstitial();
		}

		public void PreloadInterstitial()
		{
			ads.PreloadInterstitial();
		}

		public void HandleInterstitialClose()
		{
			if (OnInterstitialClosed != null)
				OnInterstitialClosed();
		}
	}
}
