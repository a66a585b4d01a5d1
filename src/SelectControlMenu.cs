using UnityEngine;
using System;

/// <summary>
/// Lets the player pick touch or button controls. Each choice invokes OnControlChosen with that
/// type, then enables the child TweenAlpha to fade the menu. OnControlChosen must be assigned
/// before a choice is made, since invoking a null delegate throws.
/// </summary>
public class SelectControlMenu : MonoBehaviour
{
	public Action<MobileControlType> OnControlChosen;

	public void OnTouchableSelected()
	{
		OnControlChosen(MobileControlType.Touch);
		fade();
	}
	
	public void OnButtonSelected()
	{
		OnControlChosen(MobileControlType.Buttons);
		fade();
	}

	public void fade(){
		gameObject.GetComponentInChildren<TweenAlpha>().enabled = true; 
	}
}
