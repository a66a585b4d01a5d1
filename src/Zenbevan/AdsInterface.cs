namespace Zenbevan
{
	/// <summary>
	/// Interface for rough knowledge of ads operations
	/// </summary>
	public abstract class AdsInterface
	{

		/// <summary>
		/// Displays the banner 
		/// </summary>
		/// <param name="ha">Horizontal anchor.</param>
		/// <param name="va">Vertical anchor.</param>
		public abstract void ShowBanner(AdsManager.HorizontalAnchor ha, AdsManager.VerticalAnchor va);

		/// <summary>
		/// Prepares the interstitial
		/// </summary>
		public abstract void PreloadInterstitial();

		/// <summary>
		/// Displays the interstitial
		/// </summary>
		public abstract void ShowInterstitial();

		/// <summary>
		/// Displays the interstitial as video
		/// </summary>
		public abstract void ShowVideo();
		
	}
}
