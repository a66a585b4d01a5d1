/*
 * Wraps the Admob backend chosen at construction: AdmobAndroid on Android, AdmobDummy on any other
 * platform. Each ad call is passed straight to that backend. A close, whether it comes from the
 * listener or the backend, goes to AdsManager.HandleInterstitialClose.
 */
using UnityEngine;

namespace Zenbevan
{
	/// <summary>
	/// Class for management of Admob interstitials/banners
	/// </summary>
	public class AdmobAds : AdsInterface
	{
		/// <summary>
		/// The platform-specific implementation
		/// </summary>
		private AdmobBase platformImpl = null;

		/// <summary>
		/// The ads unit identifier
		/// </summary>
		private string adsUnitId = string.Empty;

		public AdmobAds(string adsId)
		{
			if (Application.platform == RuntimePlatform.Android)
				platformImpl = new AdmobAndroid(this);
			else
				platformImpl = new AdmobDummy(this);

			adsUnitId = adsId;
			Configure();
		}

		public override void ShowBanner(AdsManager.HorizontalAnchor ha, AdsManager.VerticalAnchor va)
		{
			platformImpl.ShowBanner(ha, va);
		}

		public override void PreloadInterstitial()
		{
			platformImpl.PreloadInterstitial();
		}

		public override void ShowInterstitial()
		{
			platformImpl.ShowInterstitial();
		}

		public override void ShowVideo()
		{
			platformImpl.ShowVideo();
		}

		public void OnInterstitialIsLoaded()
		{
		}

		public void OnInterstitialIsClosed()
		{
			AdsManager.Instance.HandleInterstitialClose();
		}

		private void Configure() {
			// An existing listener keeps the Impl it already has; only a newly added listener is
			// pointed at this instance.
			AdmobListener l = AdsManager.Instance.gameObject.GetComponent<AdmobListener>();
			if (l == null)
			{
				l = AdsManager.Instance.gameObject.AddComponent<AdmobListener>();
				l.Impl = this;
			}
			
			platformImpl.Configure(adsUnitId);
		}

		public void PreloadInterstitial(string adsID)
		{
			// The same id only preloads, while a new id reconfigures the backend without
			// preloading.
			if (adsID == adsUnitId)
				PreloadInterstitial();
			else
			{
				adsUnitId = adsID;
				Configure();
			}
		}
	}
}
