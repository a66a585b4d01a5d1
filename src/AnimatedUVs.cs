/*
 * Scrolls the texture offset of each listed material property by speed units per second, wrapping
 * each axis so it stays within [-1, 1].
 */
using UnityEngine;

public class AnimatedUVs : MonoBehaviour 
{
	public Vector2 speed = new Vector2(0f, 0f);
	public string[] propertiesToUpdate = new string[]{"Main"}; //Normalmente sería material._MainTex (pero en unity se obvia el _)

	void Update () 
	{
		foreach(string prop in propertiesToUpdate)
		{
			Vector2 uvOffset = renderer.material.GetTextureOffset(prop);
			uvOffset += speed * Time.deltaTime;
			uvOffset.x = MyClampMinus1To1(uvOffset.x);
			uvOffset.y = MyClampMinus1To1(uvOffset.y);
			
			renderer.material.SetTextureOffset(prop, uvOffset);
		}
	}

	/// <summary>
	/// Drops the whole part beyond ±1 and keeps the sign: 1.3 becomes 0.3 and -2.25 becomes -(2.25
	/// - 2) = -0.25. Values from -1 to 1 pass through unchanged.
	/// </summary>
	float MyClampMinus1To1(float value)
	{
		float retValue = value;

		if(retValue > 1)
		{
			retValue -= (int) retValue;
		}
		if(retValue < -1)
		{
			retValue = -(Mathf.Abs(retValue) - (int) Mathf.Abs(retValue));
		}

		return retValue;
	}
}
