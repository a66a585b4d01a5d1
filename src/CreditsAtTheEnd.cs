/*
 * Shows the thanks panel when EndCredits is called, then loads mainMenuLevel on the next key press
 * or touch.
 */
using UnityEngine;

public class CreditsAtTheEnd : MonoBehaviour 
{
	public GameObject thanksPanel;
	public string mainMenuLevel;

	/// <summary>
	/// Stays false until EndCredits runs, so input during the credits is ignored.
	/// </summary>
	private bool canGoBack;
	
	void Update () 
	{
		if(canGoBack)
		{
			if(Input.anyKeyDown || Input.touchCount > 0)
			{
				Application.LoadLevel(mainMenuLevel);
			}
		}
	}

	public void EndCredits()
	{
		thanksPanel.SetActive(true);
		canGoBack = true;
	}
}
