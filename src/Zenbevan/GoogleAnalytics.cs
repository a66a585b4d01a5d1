/*
 * Sends statistics events to an analytics backend picked by platform at construction:
 * AnalyticsAndroid on Android and the logging AnalyticsDummy elsewhere. The backend is configured
 * at once with the stored key. Its contract carries only an event name, so both TrackEvent
 * overloads drop the parameters and the timed flag. AnalyticsAndroid calls a Java singleton over
 * JNI, and AnalyticsIOS calls native functions on the iPhone player.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenbevan
{
	public class GoogleAnalytics : StatisticsInterface
	{
		private AnalyticsBase platformImpl;
		private string analyticsId = string.Empty;
		
		public GoogleAnalytics(string key)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				platformImpl = new AnalyticsAndroid();
			}
			else
			{
				platformImpl = new AnalyticsDummy();
			}
			
			analyticsId = key;
			
			Configure();
		}

		public override void TrackEvent (string name, bool timed)
		{
			platformImpl.TrackEvent(name);
		}

		public override void TrackEvent (string name, Dictionary<string, string> parameters, bool timed)
		{
			platformImpl.TrackEvent(name);
		}

		public override void EndTimedEvent (string name, Dictionary<string, string> parameters)
		{
		}
		
		public void Configure()
		{
			platformImpl.Configure(analyticsId);
		}
	}

	/// <summary>
	/// Backend contract: an event name per call and a configuration key.
	/// </summary>
	abstract class AnalyticsBase
	{
		public abstract void TrackEvent(string key);
		public abstract void Configure(string key);
	}
	
	class AnalyticsDummy : AnalyticsBase
	{
		public override void TrackEvent(string name)
		{
			Debug.LogWarning("[FlurryDummt] Track event: " + name);
		}

		public override void Configure(string key)
		{
			Debug.LogWarning("[FlurryDummt] Configure: " + key);
		}
	}
	
	class AnalyticsAndroid : AnalyticsBase
	{
		public override void TrackEvent(string name)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				AndroidJNIHelper.debug = false;
				// Same pattern as the other Android bridges: fetch the Java class's GetInstance
				// singleton, invoke the method by name, then dispose the class handle.
				using (AndroidJavaClass  jc = new AndroidJavaClass("com.belledor.zenbevan.UnityAnalytics.AnalyticsImpl"))
				{
					AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance");
					jo.Call("TrackEvent", name);
				}
			}
			else
			{
				Debug.LogWarning("Flurry plugin only works in mobile, not in editor");
			}
		}

		public override void Configure(string key)
		{
			// Off Android this does nothing and logs nothing.
			if(Application.platform == RuntimePlatform.Android)
			{
				AndroidJNIHelper.debug = false;
				using (AndroidJavaClass  jc = new AndroidJavaClass("com.belledor.zenbevan.UnityAnalytics.AnalyticsImpl"))
				{
					AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance");
					jo.Call("Configure", key);
				}
			}
		}
	}

	class AnalyticsIOS : AnalyticsBase
	{
		/// <summary>
		/// Bound to functions linked into the iOS player; the platform guards below keep them from
		/// being called elsewhere.
		/// </summary>
		[System.Runtime.InteropServices.DllImport ("__Internal")]
		static extern void _AnalyticsTrackEvent(string name);

		[System.Runtime.InteropServices.DllImport ("__Internal")]
		static extern void _ConfigureAnalytics (string key);

		public override void TrackEvent(string name)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				_AnalyticsTrackEvent (name);
			}
		}

		public override void Configure(string key)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				_ConfigureAnalytics(key);
			}
		}
	}
}
