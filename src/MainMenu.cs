/*
 * Main menu panel. On Start it loads saved game data and plays the menu clip on myAudio, falling
 * back to the first AudioSource in the scene. Play, GoToOptions and GoToHighScores each hide this
 * panel and activate the matching sub-menu. Escape quits.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour 
{
	public string levelToLoad = "Play";
	public LevelSelectionMenu levelSelection;
	public OptionsMenu options;
	public HighScoreMenu highscores;
	public AudioClip menu;
	public AudioSource myAudio;

	void Start()
	{
		if(myAudio == null)
			myAudio = FindObjectOfType<AudioSource>();

		Singleton<GameManager>.Instance.LoadGame();

		ShowMenuMusic();
	}

	protected void ShowMenuMusic()
	{
		Singleton<GameManager>.Instance.SoundSystem.PlayMusic(myAudio, menu, 0f, myAudio.volume, true);
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}

	public void Play()
	{
		gameObject.SetActive(false);
		levelSelection.gameObject.SetActive(true);
	}

	public void GoToOptions()
	{
		gameObject.SetActive(false);
		options.gameObject.SetActive(true);
		// Passing true selects main-menu mode, which hides the options exit button and background.
		// No loading screen is needed in that mode.
		options.Configure(true, null);
	}

	public void GoToHighScores()
	{
		gameObject.SetActive(false);
		highscores.gameObject.SetActive(true);
	}
}
