/*
 * Binds five native iOS functions and calls each only when the app runs on iPhone, so on any other
 * platform every method does nothing.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace Zenbevan
{
	internal class AdmobIOS : AdmobBase
	{

		public AdmobIOS (AdmobAds parent)
		{
			mParent = parent;
		}

		/// <summary>
		/// "__Internal" binds to functions linked statically into the iOS player rather than to a
		/// separate library.
		/// </summary>
		[DllImport ("__Internal")]
		private static extern void _ConfigureAdmob(string key);
		
		[DllImport ("__Internal")]
		private static extern void _ShowBanner();
		
		[DllImport ("__Internal")]
		private static extern void _PreloadInterstitial();
		
		[DllImport ("__Internal")]
		private static extern void _ShowInterstitial();
		
		[DllImport ("__Internal")]
		private static extern void _ShowVideo();
		
		public override void Configure(string key)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				_ConfigureAdmob(key);
		}

		/// <summary>
		/// The anchors are ignored here because the native call takes no arguments.
		/// </summary>
		public override void ShowBanner(AdsManager.HorizontalAnchor ha, AdsManager.VerticalAnchor va)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				_ShowBanner();
		}

		public override void PreloadInterstitial()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				_PreloadInterstitial();
		}
		
		/// <summary>
		/// Unlike AdmobDummy, this method does not call OnInterstitialIsClosed itself.
		/// </summary>
		public override void ShowInterstitial()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				_ShowInterstitial();
		}

		public override void ShowVideo()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				_ShowVideo();
		}
		
	}
}
