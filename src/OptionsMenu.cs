/*
 * Edits the Settings taken from GameManager. Configure loads them into the toggles, slider,
 * button-size, flag, control and quality widgets. The Select methods cycle language, mobile
 * control and quality between two values each, and language and quality take effect immediately.
 * GoBack reads the widgets back and stores the settings in GameManager before closing. When opened
 * outside the main menu, the menu keeps a loading screen that ExitGame shows while returning to
 * the main menu.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class OptionsMenu : BaseMenu 
{
	public MainMenu mainMenu; 
	public GameObject background;

	public GameObject[] flags; 
	public GameObject[] controls;

	public UIToggle effectsToggle;
	public UIToggle musicToggle;
	public GameObject[] showOnMobile;

	public UIButton exitButton;
	public bool destroyOnExit = true;
	public AudioSource myAudio; 
	public UILabel qualityLabel;
	public GameObject resetButton;
	public GameObject sensitivityLabel;
	public GameObject[] sensitivityLabels;

	public GameObject sliderSensitivity;
	public GameObject buttonSize; 

	/// <summary>
	/// Read from GameManager in LoadOptions, changed by the Select methods, and written back in
	/// GoBack.
	/// </summary>
	Settings currentSettings;
	/// <summary>
	/// Set only when Configure gets fromMainMenu false. In main-menu mode the exit button that
	/// leads to ExitGame is hidden, so this field is not needed there.
	/// </summary>
	GameObject loadingScreen;

	public void Configure(bool fromMainMenu, GameObject loadingData)
	{
		foreach(GameObject go in showOnMobile)
		{
			go.SetActive(true);
		}
		
		if(fromMainMenu)
		{
			exitButton.gameObject.SetActive(false);
			background.SetActive(false);
		}
		else
		{
			loadingScreen = loadingData;
		}
		// The reset button is hidden every time the menu is configured, in both modes.
		resetButton.SetActive(false);
		LoadOptions();
	}

	public override void GoBack()
	{
		// The widget values are read back here, so toggle, slider and button-size changes reach
		// GameManager only when the menu closes.
		currentSettings.effects = effectsToggle.value;
		currentSettings.music = musicToggle.value;
		currentSettings.sensitivity = sliderSensitivity.GetComponent<UIScrollBar>().value;
		currentSettings.sizeOfButtons = buttonSize.GetComponent<ButtonsSize>().sizeValue;

		// Stored before base.GoBack runs. PauseMenu's close handler reads GameManager.Settings to
		// reapply the controls.
		Singleton<GameManager>.Instance.Settings = currentSettings;

		UITweener tween = GetComponent<UITweener>();
		if(tween != null)
		{
			tween.ResetToBeginning();
			tween.enabled = true;
		}

		base.GoBack();

		if(mainMenu != null)
		{
			mainMenu.gameObject.SetActive(true);
		}

		// With the default true, each PauseMenu visit builds a new instance from the prefab, and
		// this one is removed on close.
		if(destroyOnExit)
			Destroy(gameObject);
	}

	public void OnToggleEffects()
	{
	
	}

	/// <summary>
	/// Without a myAudio, falls back to the SoundSystem's last music source. Turning music on
	/// resumes only a source that is not already playing; turning it off pauses.
	/// </summary>
	public void OnToggleMusic()
	{
		if(musicToggle.value)
		{
			if(myAudio == null)
			{
				if(Singleton<GameManager>.Instance.SoundSystem.LastAudioPlayingMusic != null)
				{
					Singleton<GameManager>.Instance.SoundSystem.LastAudioPlayingMusic.Play();
				}
			}
			else if(!myAudio.isPlaying)
			{
				myAudio.Play();
			}
		}
		else
		{
			if(myAudio == null)
			{
				if(Singleton<GameManager>.Instance.SoundSystem.LastAudioPlayingMusic != null)
				{
					Singleton<GameManager>.Instance.SoundSystem.LastAudioPlayingMusic.Pause();
				}
			}
			else
			{
				myAudio.Pause();
			}
		}
	}

	public void SelectNextLanguage()
	{
		int idx = (int)LanguageManager.Singleton.CurrentLanguage;
		// Two languages: from index 1, (1 + 1) % 2 = 0 wraps back to the first. The choice is
		// applied to LanguageManager at once.
		int n = 2;
		
		idx = (idx + 1) % n;
		
		currentSettings.language = (LanguageManager.Languages)idx;
		LanguageManager.Singleton.CurrentLanguage = currentSettings.language;
		
		EnableCorrectFlag(idx);
	}
	
	public void SelectPriorLanguage()
	{
		int idx = (int)LanguageManager.Singleton.CurrentLanguage;

		// Wraps 0 back to 1, the last of the two entries, matching n = 2 in the Next methods.
		if(idx == 0)
		{
			idx = 1;
		}
		else
		{
			idx--;
		}
		
		currentSettings.language = (LanguageManager.Languages)idx;
		LanguageManager.Singleton.CurrentLanguage = currentSettings.language;
		
		EnableCorrectFlag(idx);
	}

	public void SelectNextControl()
	{
		// The mobileControl index picks which controls entry is shown, so controls needs at least
		// two entries.
		int idx = (int)currentSettings.mobileControl;
		int n = 2;
		
		idx = (idx + 1) % n;
		
		currentSettings.mobileControl = (MobileControlType) idx;
		EnableCorrectControl(idx);
	}
	
	public void SelectPriorControl()
	{
		int idx = (int)currentSettings.mobileControl;

		if(idx == 0)
		{
			idx = 1;
		}
		else
		{
			idx--;
		}
		
		currentSettings.mobileControl = (MobileControlType) idx;
		EnableCorrectControl(idx);
	}

	public void SelectNextQuality()
	{
		// EnableQuality applies the new level to Unity's QualitySettings immediately, not on
		// close.
		int idx = (int)currentSettings.quality;
		int n = 2;
		
		idx = (idx + 1) % n;
		
		currentSettings.quality = (AestharQuality) idx;
		EnableQuality();
	}
	
	public void SelectPriorQuality()
	{
		int idx = (int)currentSettings.quality;

		if(idx == 0)
		{
			idx = 1;
		}
		else
		{
			idx--;
		}
		
		currentSettings.quality = (AestharQuality) idx;
		EnableQuality();
	}

	public void ExitGame()
	{
		StartCoroutine(ShowLoadingScreenAndGoToMainMenu());
	}
	
	public void ResetData()
	{
		Singleton<GameManager>.Instance.ResetData();
	}

	//PRIVATE METHODS

	void LoadOptions()
	{
		currentSettings = Singleton<GameManager>.Instance.Settings;

		effectsToggle.value = currentSettings.effects;
		musicToggle.value = currentSettings.music;

		sliderSensitivity.GetComponent<UIScrollBar>().value = currentSettings.sensitivity;
		buttonSize.GetComponent<ButtonsSize>().sizeValue = currentSettings.sizeOfButtons;

		EnableCorrectFlag((int)currentSettings.language);
		EnableCorrectControl((int)currentSettings.mobileControl);

		EnableQuality();
	}

	void EnableCorrectFlag(int idx)
	{
		foreach(GameObject go in flags)
		{
			go.SetActive(false);
		}

		// idx must index into flags. The quality label is refreshed too, because its text is
		// localized and the language may have just changed.
		flags[idx].SetActive(true);

		UpdateQualityText();
		buttonSize.GetComponent<ButtonsSize>().UpdateSize();
	}

	void EnableCorrectControl(int idx)
	{
		foreach(GameObject go in controls)
		{
			go.SetActive(false);
		}

		controls[idx].SetActive(true);

		// Control 0 uses the sensitivity slider and its labels. Any other control hides them and
		// shows the button-size widget instead.
		if(idx==0){
			sensitivityLabel.SetActive(true);
			sliderSensitivity.SetActive(true);
			
			foreach(GameObject txt in sensitivityLabels)
			{
				txt.SetActive(true);
			}
			
			if(buttonSize!=null){
				buttonSize.SetActive(false);
			}
			
		}

		//No es el primer control (Arrastra dedo por pantalla)
		if(idx!=0){
			sensitivityLabel.SetActive(false);
			sliderSensitivity.SetActive(false);

			foreach(GameObject txt in sensitivityLabels)
			{
				txt.SetActive(false);
			}

			if(buttonSize!=null){
				buttonSize.SetActive(true);
			}
		} 

	}

	void EnableQuality()
	{
		// GameManager's table maps the menu's quality value to a Unity quality index. Passing
		// false skips Unity's expensive changes, such as anti-aliasing.
		QualitySettings.SetQualityLevel(Singleton<GameManager>.Instance.AestharQualityToUnity[currentSettings.quality], false);
		UpdateQualityText();
	}

	void UpdateQualityText()
	{
		// The upper-cased enum name is the text key: a value named Low would read key LOW.
		qualityLabel.text = LanguageManager.Singleton.GetText(currentSettings.quality.ToString().ToUpper());
	}

	IEnumerator ShowLoadingScreenAndGoToMainMenu()
	{
		loadingScreen.SetActive(true);
		// Waits one frame so the loading screen is drawn before the main menu load starts.
		yield return null;
		Singleton<GameManager>.Instance.GoToMainMenu();
	}
}
