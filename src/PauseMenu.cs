/*
 * Pause screen. Configure shows the one help panel that matches the control type, and for mobile
 * the one that matches the saved mobileControl setting. The other buttons forward to the scene's
 * LevelManager. GoToMenu adds an options menu built from optionsPrefab as a child. When that menu
 * closes, it reruns Configure and pushes the saved control, size and sensitivity to
 * ControlsManager.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour 
{
	public GameObject pcHelp;
	public GameObject padHelp;
	public GameObject mobileTouchHelp;
	public GameObject mobileButtonsHelp;
	public GameObject optionsPrefab;

	public GameObject loadingScreen;

	GenericControl.ControlType controlType;
	public void Configure(GenericControl.ControlType ct)
	{
		controlType = ct;
		// All four panels are hidden first, so a control type outside the three handled leaves
		// none showing.
		pcHelp.SetActive(false);
		padHelp.SetActive(false);
		mobileTouchHelp.SetActive(false);
		mobileButtonsHelp.SetActive(false);

		if(ct == GenericControl.ControlType.PC)
		{
			pcHelp.SetActive(true);
		}
		else if(ct == GenericControl.ControlType.Pad)
		{
			padHelp.SetActive(true);
		}
		else if(ct == GenericControl.ControlType.Mobile)
		{
			switch(Singleton<GameManager>.Instance.Settings.mobileControl)
			{
				case MobileControlType.Touch:
				{
					mobileTouchHelp.SetActive(true);
				}
				break;

				case MobileControlType.Buttons:
				{
					mobileButtonsHelp.SetActive(true);
				}
				break;
			}
		}
	}

	public void KeepPlaying()
	{
		// Uses the control type stored by the last Configure call.
		FindObjectOfType<LevelManager>().TogglePause(controlType);
	}

	public void RestartLevel()
	{
		FindObjectOfType<LevelManager>().RestartGame();
	}

	public void GoToMenu()
	{
		GameObject optionsMenu = NGUITools.AddChild(gameObject, optionsPrefab);
		optionsMenu.GetComponent<OptionsMenu>().Configure(false, loadingScreen);
		// The handler reads GameManager.Settings, which OptionsMenu.GoBack assigns before closing.
		// That way a control or size change made in options applies to the running level.
		optionsMenu.GetComponent<OptionsMenu>().OnMenuIsClosed += delegate (BaseMenu src) {
			Configure(controlType);
			FindObjectOfType<ControlsManager>().SetControl(Singleton<GameManager>.Instance.Settings.mobileControl);
			FindObjectOfType<ControlsManager>().SetSize(Singleton<GameManager>.Instance.Settings.sizeOfButtons);
			FindObjectOfType<ControlsManager>().SetSensitivity(Singleton<GameManager>.Instance.Settings.sensitivity);
		};
	}

	public void SwitchCamera()
	{
		FindObjectOfType<LevelManager>().SwitchCameras();
	}
}
