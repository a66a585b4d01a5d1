using UnityEngine;

public class OpenUrlOnTouch : ActionOnTouch 
{
	public string iosURL;
	public string androidURL;

	public override void ExecuteAction ()
	{
		base.ExecuteAction ();
		#if UNITY_IPHONE
		Application.OpenURL(iosURL);
		#elif UNITY_ANDROID 
		Application.OpenURL(androidURL);
		#endif
	}
}
