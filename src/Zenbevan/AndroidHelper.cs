using System.Collections.Generic;
using UnityEngine;

namespace Zenbevan
{
	/// <summary>
	/// Conversions from C# values to Java objects
	/// </summary>
	public static class AndroidHelper
	{
		/// <summary>
		/// Builds a java.util.HashMap holding each pair of the dictionary.
		/// </summary>
		public static AndroidJavaObject ConvertDictionaryToJava(Dictionary<string, string> dict)
		{
			AndroidJavaObject map = new AndroidJavaObject("java.util.HashMap");
			foreach (KeyValuePair<string, string> pair in dict)
			{
				map.Call<string>("put", pair.Key, pair.Value);
			}
			return map;
		}
	}
}
