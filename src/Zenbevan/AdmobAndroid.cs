using UnityEngine;

namespace Zenbevan
{
	/// <summary>
	/// Implementation of Admob android plugin.
	/// </summary>
	internal class AdmobAndroid : AdmobBase
	{

		public AdmobAndroid(AdmobAds parent)
		{
			mParent = parent;
		}

		/// <summary>
		/// Configures the specified key with Admob banner/interstitial Ad unit.
		/// </summary>
		/// <param name="key">Parameter for ads unit id.</param>
		public override void Configure(string key)
		{
			// AdmobAds only builds this class on Android, so this check only matters if it is
			// built elsewhere.
			if (Application.platform == RuntimePlatform.Android)
			{
                AndroidJNIHelper.debug = false;
				// Each call looks up the Java class and asks for its static instance; the class
				// object is disposed after the call.
				using (AndroidJavaClass jo = new AndroidJavaClass("com.belledor.zenbevan.UnityAdmob.AdmobImpl"))
				{
					AndroidJavaObject o = jo.CallStatic<AndroidJavaObject>("GetInstance");
					// The ad unit id is passed to the native side as a string.
					o.Call("Configure", key);
				}
			}
		}

		/// <summary>
		/// Shows the banner.
		/// </summary>
		/// <param name="ha">Horizontal anchor.</param>
		/// <param name="va">Vertical anchor.</param>
		public override void ShowBanner(AdsManager.HorizontalAnchor ha, AdsManager.VerticalAnchor va)
		{
			// The anchors are not sent to the native side; banner placement is decided there.
			if (Application.platform == RuntimePlatform.Android)
			{
                AndroidJNIHelper.debug = false;
				using (AndroidJavaClass jo = new AndroidJavaClass("com.belledor.zenbevan.UnityAdmob.AdmobImpl"))
				{
					AndroidJavaObject o = jo.CallStatic<AndroidJavaObject>("GetInstance");
					o.Call("ShowBanner");
				}
			}
			else
			{
				Debug.LogWarning("Admob plugin only works in mobile, not in editor");
			}
		}

		/// <summary>
		/// Preloads the interstitial ad.
		/// </summary>
		public override void PreloadInterstitial()
		{
			if (Application.platform == RuntimePlatform.Android)
			{
                AndroidJNIHelper.debug = false;
				using (AndroidJavaClass jo = new AndroidJavaClass("com.belledor.zenbevan.UnityAdmob.AdmobImpl"))
				{
					AndroidJavaObject o = jo.CallStatic<AndroidJavaObject>("GetInstance");
					o.Call("PreloadInterstitial");
				}
			}
			else
			{
				Debug.LogWarning("Admob plugin only works in mobile, not in editor");
			}
		}

		/// <summary>
		/// Shows the interstitial.
		/// </summary>
		public override void ShowInterstitial()
		{
			if (Application.platform == RuntimePlatform.Android)
			{
                AndroidJNIHelper.debug = false;
				using (AndroidJavaClass jo = new AndroidJavaClass("com.belledor.zenbevan.UnityAdmob.AdmobImpl"))
				{
					AndroidJavaObject o = jo.CallStatic<AndroidJavaObject>("GetInstance");
					o.Call("ShowInterstitial");
				}
			}
			else
			{
				// Off Android the close is reported at once so callers waiting for it still move
				// on.
				mParent.OnInterstitialIsClosed();
				Debug.LogWarning("Admob plugin only works in mobile, not in editor");
			}
		}

		/// <summary>
		/// Not implemented for Android
		/// </summary>
		public override void ShowVideo()
		{
		}

	}
}
