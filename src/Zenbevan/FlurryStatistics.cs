/*
 * Routes statistics events to a per-platform backend chosen at construction: FlurryAndroid on
 * Android, and FlurryDummy, which only logs warnings, anywhere else. FlurryStatistics keeps the
 * key and passes it to the backend's Configure right away. The Android backend reaches a Java
 * singleton through JNI on every call, while FlurryIOS binds native functions and flattens
 * parameter dictionaries into strings. All backends share the FlurryBase contract.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenbevan
{
	public class FlurryStatistics : StatisticsInterface
	{
		private FlurryBase platformImpl;
		/// <summary>
		/// Kept so Configure can be called again without the key.
		/// </summary>
		private string flurryId = string.Empty;
		
		public FlurryStatistics(string key)
		{
			// The platform is checked once here, and the choice stays fixed for the object's
			// lifetime.
			if(Application.platform == RuntimePlatform.Android)
			{
				platformImpl = new FlurryAndroid();
			}
			else
			{
				platformImpl = new FlurryDummy();
			}
			
			flurryId = key;
			
			Configure();
		}

		public override void TrackEvent (string name, bool timed)
		{
			platformImpl.TrackEvent(name, timed);
		}
		
		public override void TrackEvent (string name, Dictionary<string, string> parameters, bool timed)
		{
			platformImpl.TrackEvent (name, parameters, timed);
		}
		
		public override void EndTimedEvent (string name, Dictionary<string, string> parameters)
		{
			platformImpl.EndTimedEvent(name, parameters);
		}
		
		public void Configure()
		{
			platformImpl.Configure(flurryId);
		}
	}

	/// <summary>
	/// Contract each backend fills; FlurryStatistics passes the timed flag and the parameter
	/// dictionary through unchanged.
	/// </summary>
	abstract class FlurryBase
	{
		public abstract void TrackEvent(string name, bool timed);
		public abstract void TrackEvent(string name, Dictionary<string, string> parameters, bool timed);
		public abstract void EndTimedEvent(string name, Dictionary<string, string> parameters);
		public abstract void Configure(string key);
	}

	class FlurryDummy : FlurryBase
	{
		#region implemented abstract members of FlurryBase

		public override void TrackEvent(string name, bool timed)
		{
			Debug.LogWarning("[FlurryDummt] Track event: " + name + " timed: " + timed);
		}

		public override void TrackEvent(string name, Dictionary<string, string> parameters, bool timed)
		{
			// Flattens parameters for the log in the dictionary's enumeration order, so {level=3,
			// mode=hard} becomes "level=3;mode=hard".
			string parameterText = string.Join(";", parameters.Select(x => x.Key + "=" + x.Value).ToArray());
			Debug.LogWarning("[FlurryDummt] Track event: " + name + " with params: " + parameterText + " timed: " + timed);
		}

		public override void EndTimedEvent(string name, Dictionary<string, string> parameters)
		{
			string parameterText = string.Join(";", parameters.Select(x => x.Key + "=" + x.Value).ToArray());
			Debug.LogWarning("[FlurryDummt] End timed event: " + name + " with params: " + parameterText);
		}

		public override void Configure(string key){
			Debug.LogWarning("[FlurryDummt] Configure: " + key);
		}

		#endregion
	}

	class FlurryAndroid : FlurryBase
	{
		#region implemented abstract members of FlurryBase

		public override void TrackEvent(string name, bool timed)
		{
			// Checked again here so the JNI calls below run only inside an Android player;
			// elsewhere a warning is logged.
			if(Application.platform == RuntimePlatform.Android)
			{
				// Turns off the JNI helper's debug logging before each call.
				AndroidJNIHelper.debug = false;
				// The using block disposes the Java class handle after the call. GetInstance
				// returns the plugin's singleton object, whose method is then invoked by name.
				using (AndroidJavaClass  jc = new AndroidJavaClass("com.belledor.zenbevan.UnityFlurry.FlurryImpl"))
				{
					AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance");
					jo.Call("TrackEvent", name, timed);
				}
			}
			else
			{
				Debug.LogWarning("Flurry plugin only works in mobile, not in editor");
			}
		}

		public override void TrackEvent(string name, Dictionary<string, string> parameters, bool timed)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				AndroidJNIHelper.debug = false;
				using (AndroidJavaClass  jc = new AndroidJavaClass("com.belledor.zenbevan.UnityFlurry.FlurryImpl"))
				{
					AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance");
					// AndroidHelper converts the dictionary before it crosses into Java.
					jo.Call("TrackEvent", name, AndroidHelper.ConvertDictionaryToJava(parameters), timed);
				}
			}
			else
			{
				Debug.LogWarning("Flurry plugin only works in mobile, not in editor");
			}
		}

		public override void EndTimedEvent(string name, Dictionary<string, string> parameters)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				AndroidJNIHelper.debug = false;
				using (AndroidJavaClass  jc = new AndroidJavaClass("com.belledor.zenbevan.UnityFlurry.FlurryImpl"))
				{
					AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance");
					jo.Call("EndTimedEvent", name, AndroidHelper.ConvertDictionaryToJava(parameters));
				}
			}
			else
			{
				Debug.LogWarning("Flurry plugin only works in mobile, not in editor");
			}
		}

		public override void Configure(string key){
			// Unlike the other methods, nothing is logged when not on Android.
			if(Application.platform == RuntimePlatform.Android)
			{
				AndroidJNIHelper.debug = false;
				using (AndroidJavaClass  jc = new AndroidJavaClass("com.belledor.zenbevan.UnityFlurry.FlurryImpl"))
				{
					AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance");
					jo.Call("Configure", key);
				}
			}

		}

		#endregion
	}

	class FlurryIOS : FlurryBase
	{
		/// <summary>
		/// __Internal binds these to native functions linked into the iOS player itself, so they
		/// resolve only there.
		/// </summary>
		[System.Runtime.InteropServices.DllImport ("__Internal")]
		static extern void _TrackEvent(string name, bool timed);
		
		[System.Runtime.InteropServices.DllImport ("__Internal")]
		static extern void _TrackEvent2(string name, string parameters, bool timed);
		
		[System.Runtime.InteropServices.DllImport ("__Internal")]
		static extern void _EndTimedEvent(string name, string parameters);
		
		[System.Runtime.InteropServices.DllImport ("__Internal")]
		static extern void _ConfigureFlurry(string key);
		#region implemented abstract members of FlurryBase

		public override void TrackEvent(string name, bool timed)
		{
			// Guards the native call so other platforms do nothing.
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				_TrackEvent (name, timed);
			}
		}

		public override void TrackEvent(string name, Dictionary<string, string> parameters, bool timed)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// The native side takes a single string, so parameters are flattened with = and ;
				// through DictionaryToString.
				_TrackEvent2 (name, DictionaryToString (parameters, "=", ";"), timed);
			}
		}

		public override void EndTimedEvent(string name, Dictionary<string, string> parameters)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				_EndTimedEvent (name, DictionaryToString (parameters, "=", ";"));
			}
		}

		public override void Configure(string key){
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				_ConfigureFlurry(key);
			}

		}

		#endregion
		
		/// <summary>
		/// Joins entries as key, separator, value: {a=1, b=2} with "=" and ";" gives "a=1;b=2", and
		/// an empty dictionary gives an empty string.
		/// </summary>
		private string DictionaryToString(Dictionary<string, string> src, string keyValueSeparator, string entrySeparator)
		{
			return string.Join(entrySeparator, src.Select(x => x.Key + keyValueSeparator + x.Value).ToArray());
		}
	}
}
