using UnityEngine;

namespace Zenbevan
{
	/// <summary>
	/// Abstract important operations for Admob operations
	/// </summary>
	internal abstract class AdmobBase
	{
		/// <summary>
		/// The owner
		/// </summary>
		protected AdmobAds mParent;

		/// <summary>
		/// Configures the specified key with Admob ad unit.
		/// </summary>
		/// <param name="key">Key with Admob ad unit.</param>
		public abstract void Configure(string key);
		
		/// <summary>
		/// Shows the banner.
		/// </summary>
		/// <param name="ha">Horizontal anchor.</param>
		/// <param name="va">Vertical anchor.</param>
		public abstract void ShowBanner(AdsManager.HorizontalAnchor ha, AdsManager.VerticalAnchor va);
		
		/// <summary>
		/// Prepares the interstitial for displaying
		/// </summary>
		public abstract void PreloadInterstitial();
		
		/// <summary>
		/// Shows the interstitial
		/// </summary>
		public abstract void ShowInterstitial();

		/// <summary>
		/// Shows the video
		/// </summary>
		public abstract void ShowVideo();

	
	}
}
