/*
 * On a tap, shows panelToShow and loads the scene named LevelToLoad. A null or empty name throws
 * before the panel is shown.
 */
using UnityEngine;
using System;

public class LoadSceneOnTouch : ActionOnTouch 
{
	public string LevelToLoad;
	public GameObject panelToShow;

	public override void ExecuteAction ()
	{
		
		base.ExecuteAction ();
		if(string.IsNullOrEmpty(LevelToLoad))
		{
			throw new ArgumentException("Scene name is empty");
		}
		panelToShow.SetActive(true);
		Application.LoadLevel(LevelToLoad);
	}
}
