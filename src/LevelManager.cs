/*
 * Runs one level. It keeps a state machine (waiting, playing, paused, ended), the score, the mana
 * counts and the elapsed time, and it drives music, cameras, pause and ads. Start subscribes to
 * the player's death and mana events and gathers every LevelElement. PlayerDeath and LevelComplete
 * both go through EndLevel, which acts only while Playing: it notifies all elements and the scroll
 * camera, switches to End and plays the end music. Results appear after a delay through
 * ShowResults, right after a death or through StopPlayerAtEnd after a completion. RestartLevel
 * returns to WaitingForPlayerToStart, and OnPlayerStarted must be called before play counts again.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using Zenbevan;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour
{
    public Player player;
	public Transform wallOfDeath;
	public GUIText pointsLabel;
	public GameObject endLevelMenu;

	public int worldNumber;
    public int levelNumber;

	public AudioSource gameMusic;
	public AudioSource bossMusic;
	public AudioSource menuMusic;

	public UILabel scoreLabel;
	public UILabel timeLabel;

	public PauseMenu pauseMenu;
	public UISprite pauseButton;
	public ControlsManager controlsManager;
	
	private LevelElement[] elements;
	private ScrollCamera scrollCam;
	private int totalManas;
	private int manasTaken;
	
	private int points;
	private int yellowManasTaken;
	
	private float levelTime;

	/// <summary>
	/// On completion the score gains this value divided by the level's seconds; for example, 100000
	/// over 50 s adds 2000 points.
	/// </summary>
	public int timeScoreMultiplier = 100000;
	public int allManasScoreBonus = 50000;

	public float deathDelayToShowMenu;
	public bool showCreditsAfterEnd;

    public enum States
    {
        WaitingForPlayerToStart,
        Playing,
        Pause,
        End
    }

    private bool paused;
    /// <summary>
    /// Only OnPlayerStarted moves the level into Playing, and deaths and completions count only
    /// from there.
    /// </summary>
    private States currentState = States.WaitingForPlayerToStart;
    private States stateBeforePause;
	private GenericControl.ControlType lastControlUsed;
	
	public ScrollCamera[] levelCameras;
	/// <summary>
	/// Index into levelCameras. It starts at 0, the one camera Start leaves untouched.
	/// </summary>
	private int currentCamera;

	public Camera CurrentCamera{
		get { return levelCameras[currentCamera].gameObject.GetComponentInChildren<Camera>(); }
	}

	protected SongForLevel mySong;

	public float musicPosition;
	public float TimeSpeed = 1f;

	public delegate void PauseDelegate(bool paused);
	/// <summary>
	/// Raised after every pause toggle with the new paused value.
	/// </summary>
	public event PauseDelegate PauseHandler;

	public float maxLevelSpeed = 12f;

    public void Start()
    {
		// TimeSpeed is applied here, and Update applies it again on each playing frame.
		Time.timeScale = TimeSpeed;
		SetGameMusic(true);

		if (controlsManager == null)
		{
			controlsManager = FindObjectOfType<ControlsManager>();
		}

        if (player == null)
        {
            player = FindObjectOfType<Player>();
        }

        player.OnPlayerCollidedWithDeath += PlayerDeath;
        player.OnPlayerCatchedMana += PlayerCatchedMana;
		player.MaxSpeed = maxLevelSpeed;

		scrollCam = FindObjectOfType<ScrollCamera>();
		elements = FindObjectsOfType<LevelElement>();
		// Only manas worth 100 points count toward the total. 500-point manas are counted as
		// yellow manas in PlayerCatchedMana.
		totalManas = (from mana in FindObjectsOfType<Mana>() where mana.points == 100 select mana).Count();

		Debug.Log("Manas: " + totalManas);

		if (levelCameras == null || levelCameras.Length == 0)
		{
			levelCameras = FindObjectsOfType<ScrollCamera>();
		}

		// Disables every camera except index 0, which matches the starting value of currentCamera.
		for (int i = 1;i < levelCameras.Length;i++)
		{
			ChangeCamera(i,false);
		}

		AdsManager.Instance.OnInterstitialClosed += OnInterstitialClosed;

		StatisticsManager.Instance.TrackEvent("Time at level " + levelNumber,true);
    }

    public void OnDisable()
    {
		AdsManager.Instance.OnInterstitialClosed -= OnInterstitialClosed;
    }

	protected virtual void SetGameMusic(bool isNew)
	{
		gameMusic.Stop();
		if (isNew)
		{
			SongForLevel[] songs = GameManager.Instance.levelSongs;
			mySong = songs[Random.Range(0,songs.Length)];
		}
		GameManager.Instance.SoundSystem.PlayMusic(gameMusic,mySong.clip,mySong.startPosition,0f,true);
		GameManager.Instance.SoundSystem.FadeMusic(gameMusic,mySong.fadeSeconds,mySong.volume,false);
	}
	
	public void Update()
	{
		if (currentState == States.Playing)
		{
			// Holding S speeds play to 3x; otherwise this keeps the configured TimeSpeed while
			// playing, but leaves a time scale of 0 (the tutorial's pause) as it is.
			if (Input.GetKey(KeyCode.S))
			{
				Time.timeScale = 3f;
			} else if (Time.timeScale != 0f) {
				Time.timeScale = TimeSpeed;
			}
		}

        // levelTime follows scaled time in every state, so it stops only while the time scale is
        // 0, as during a pause.
        levelTime += Time.deltaTime;
		UpdateGUI();
	}

	private void UpdateGUI ()
	{
		if (timeLabel != null)
		{
			// For example, 125.7 s truncates to 125, which is 2 minutes and 5 seconds, shown as
			// 02:05. Points pad to five digits, so 320 shows as 00320.
			int minutes = ((int)levelTime)/60;
			int seconds = ((int)levelTime)%60;

			timeLabel.text = string.Format("{0:00}:{1:00}",minutes,seconds);
		}
		if (scoreLabel != null)
		{
			scoreLabel.text = points.ToString("00000");
		}
	}

    public void TogglePause(GenericControl.ControlType ct)
    {
		// Has no effect once the level has ended.
		if (currentState != States.End)
		{
			lastControlUsed = ct;
			if (!paused) //Is going to pause.
			{
				pauseButton.gameObject.SetActive(false);
				Time.timeScale = 0f;
				pauseMenu.Configure(ct);
				pauseMenu.gameObject.SetActive(true);
				// The song's position is saved so that resuming continues from there instead of
				// from the top.
				musicPosition = gameMusic.time;
				GameManager.Instance.SoundSystem.PlayMusic(gameMusic,GameManager.Instance.pauseSong,0f,1f,true);
				stateBeforePause = currentState;
				currentState = States.Pause;
				player.ChangeState(Player.States.Pause);
				// The time scale is already 0 here, so when the ad closes the game stays frozen.
				lastTimeScale = Time.timeScale;
				AdsManager.Instance.ShowInterstitial();
				
			} else //Is going to resume.
			{
				pauseButton.gameObject.SetActive(true);
				GameManager.Instance.SoundSystem.PlayMusic(gameMusic,mySong.clip,musicPosition,mySong.volume,true);
				// Resuming sets the scale to 1. While playing, Update restores TimeSpeed on the
				// next frame.
				Time.timeScale = 1f;
				pauseMenu.gameObject.SetActive(false);
				// Back to waiting or playing, as before the pause.
				currentState = stateBeforePause;
				player.ChangeState(Player.States.Running);
			}
			paused = !paused;
			if (PauseHandler != null)
			{
				PauseHandler(paused);
			}
		}
    }

	public void RestartGame()
	{
		// When called from the pause menu, this toggle resumes first, so the time scale, music and
		// menu are back before RestartLevel resets the state to waiting.
		TogglePause(lastControlUsed);
		RestartLevel();
	}	

	public void GoToMenu()
	{
		StatisticsManager.Instance.EndTimedEvent("Time at level " + levelNumber,new Dictionary<string,string>());
		GameManager.Instance.GoToMainMenu();
	}

	private float lastTimeScale = 1f;

	public void PlayerCatchedMana(Mana mana)
	{
		points += mana.points;
		// A 500-point mana counts as yellow and updates the controls' warning out of 3. Any other
		// value counts as a regular mana.
		if (mana.points == 500)
		{
			yellowManasTaken++;
			controlsManager.OnYellowManaTaken(yellowManasTaken,3);
		} else {
			manasTaken++;
		}
	}

	public void SwitchCameras()
	{
		ChangeCamera(currentCamera,false);
		// Wraps around: with 3 cameras, index 2 moves to 0.
		currentCamera = (currentCamera + 1)%levelCameras.Length;
		ChangeCamera(currentCamera,true);
	}

	private IEnumerator fadeTimeScale(float seconds)
	{
		// accumTime is scaled by seconds, so the time scale reaches 1 after about that many
		// seconds. Lerp clamps, so the last step lands exactly on 1.
		float accumTime = 0f;
		float initialDelta = Time.timeScale;
		while (accumTime <= 1f)
		{
			accumTime += (Time.deltaTime / seconds);
			Time.timeScale = Mathf.Lerp(initialDelta,1f,accumTime);
			yield return null;
		}
	}

	protected IEnumerator FadeMusic(AudioSource source, float seconds, float targetVol, bool stop)
	{
		// The same ramp as fadeTimeScale, applied to volume. The optional stop happens only after
		// the target volume is reached.
		float accumTime = 0f;
		float initialVol = source.volume;
		while (accumTime <= 1f)
		{
			accumTime += (Time.deltaTime / seconds);
			source.volume = Mathf.Lerp(initialVol,targetVol,accumTime);
			yield return null;
		}
		if (stop)
		{
			source.Stop();
		}
	}

	public void LevelComplete()
	{
		// The End check makes a second completion call do nothing.
		if (currentState != States.End)
		{
			var tbase = new Dictionary<string,string>();
			tbase.Add("Level",levelNumber.ToString());
			// The share of regular manas taken; for example, 3 of 4 is written as 0.75.
			tbase.Add("Manas",((float)manasTaken/totalManas).ToString("0.00"));
			tbase.Add("BigManas",yellowManasTaken.ToString());
			
			StatisticsManager.Instance.TrackEvent("Level passed",tbase,false);
			
			Debug.Log("Player has complete the level");
			// EndLevel(true) does not show the results; StopPlayerAtEnd does.
			EndLevel(true);
		}
	}

	virtual public void StopPlayerAtEnd()
	{
		// Shows the results as a completion, through the same delayed path that a death uses.
		stopPlayerAndShowResults(true);
	}

	public void PlayerDeath()
	{
		// Only a death during Playing counts. EndLevel then switches to End, so later deaths are
		// ignored.
		if (currentState == States.Playing)
		{
			var tbase = new Dictionary<string,string>();
			tbase.Add("Level",levelNumber.ToString());
			StatisticsManager.Instance.TrackEvent("Death",tbase,false);
			
			Debug.Log("Player has died");
			EndLevel(false);

			// Saved after EndLevel so that closing the ad restores the current scale.
			lastTimeScale = Time.timeScale;
			AdsManager.Instance.ShowInterstitial();
		}
	}

	virtual public void OnPlayerStarted()
	{
		currentState = States.Playing;
	}

	protected void endLevelMusic(bool win)
	{
		if (gameMusic.isPlaying)
		{
			gameMusic.Stop();
		}
		menuMusic.Play();
		if (win)
		{
			var clip = GameManager.Instance.winSound1;
			var winsong = GameManager.Instance.winSound2;
			// Using the DSP clock makes the looping second clip start exactly when the first one
			// ends: the first starts 0.01 s from now, and the second at that time plus the first
			// clip's length.
			double time = AudioSettings.dspTime + .01f;
			menuMusic.clip = clip;
			menuMusic.PlayScheduled(time);
			double pointTime = time + clip.length;
			
			bossMusic.clip = winsong;
			bossMusic.volume = menuMusic.volume;
			bossMusic.loop = true;
			bossMusic.Stop();
			bossMusic.PlayScheduled(pointTime);
			
		} else {
			menuMusic.clip = GameManager.Instance.loseSound;
			// A new clip stops the source, so it is played again.
			menuMusic.Play();
		}
		
	}

	private void EndLevel(bool complete)
	{
		if (currentState == States.Playing)
		{
			// Every element and the scroll camera are notified before the state changes to End,
			// and that change blocks repeated calls.
			foreach(LevelElement element in elements)
			{
				element.OnPlayerDead();
			}

			scrollCam.PlayerDead();
			
			currentState = States.End;
			
			endLevelMusic(complete);

			// A death shows its results here. A completion waits for StopPlayerAtEnd.
			if (!complete)
			{
				stopPlayerAndShowResults(complete);
			}

		}
	}

	void stopPlayerAndShowResults (bool complete)
	{
		StartCoroutine(ShowResults(complete, deathDelayToShowMenu));
	}

	IEnumerator ShowResults(bool complete, float waitTime)
	{
		// WaitForSeconds counts scaled time, so this delay stretches or shrinks with the time
		// scale.
		yield return new WaitForSeconds(waitTime);

		float stars = CalculateLevelStars(complete);

		// Stars are saved only for a completed level. A death still shows the menu with its score.
		if (complete)
		{
			GameManager.Instance.SaveStars(this.worldNumber, this.levelNumber, stars);
		}

		player.OnLevelEnd();

			endLevelMenu.SetActive(true);

			endLevelMenu.GetComponent<EndOfLevel>().Configure(
				levelNumber,
				CalculateLevelScore(complete),
				manasTaken,
				totalManas,
				levelTime,
				complete,
				stars,
				this);

		// The scale is saved just before the ad so that OnInterstitialClosed can restore it.
		lastTimeScale = Time.timeScale;
		AdsManager.Instance.ShowInterstitial ();
	}

	private IEnumerator FadeMenu(bool complete)
	{
		float t = 0f;
		float time = 0.5f;
		// t rises by 2 per second and the loop runs until t reaches 2, so the fade lasts one
		// second of scaled time and alpha reaches 1 halfway. The scroll camera's view is turned
		// off afterwards.
		while (t < 1/time)
		{
			t += (Time.deltaTime / time);
			endLevelMenu.GetComponent<UIPanel>().alpha = t;
			yield return null;
		}
		scrollCam.transform.GetComponentInChildren<Camera>().enabled = false;
	}

	public virtual void RestartLevel()
	{
		if (bossMusic.isPlaying)
		{
			bossMusic.Stop();
		}
		if (menuMusic.isPlaying)
		{
			menuMusic.Stop();
		}
		// Passing false replays the song chosen at Start instead of choosing a new one.
		SetGameMusic(false);
		controlsManager.ResetYellowWarning();
		controlsManager.ResetControl();

		// Back to waiting, so OnPlayerStarted must run again before deaths or a completion count.
		currentState = States.WaitingForPlayerToStart;
		levelTime = 0f;
		manasTaken = 0;
		yellowManasTaken = 0;
		points = 0;
		endLevelMenu.GetComponent<UIPanel>().alpha = 0f;
		endLevelMenu.SetActive(false);
		UpdateGUI();
		
		// The player is repositioned before the elements reset. The scroll camera and the
		// FollowTrigger found in the scene reset after them.
		player.RepositionAll();
		
		foreach(LevelElement element in elements)
		{
			element.OnLevelRestarted();
		}
		
		scrollCam.OnLevelRestarted();
		// Turns back on the camera that FadeMenu turns off.
		scrollCam.transform.GetComponentInChildren<Camera>().enabled = true;
		FindObjectOfType<FollowTrigger>().OnLevelRestarted();
	}

	private int CalculateLevelScore(bool complete)
	{
		float timeScore = 0f;
		int more = 0;

		if (complete)
		{
			// Faster runs score more: 1/levelTime times the multiplier, plus allManasScoreBonus
			// when every counted mana was taken. A death scores its points only.
			timeScore = 1/levelTime;
            
			if (manasTaken == totalManas)
			{
				more = allManasScoreBonus;
			}
		}

		return points + (int)(timeScore * timeScoreMultiplier) + more;
	}

	virtual protected float CalculateLevelStars(bool complete)
	{
		// Stars equal the number of yellow manas taken on completion, and 0 after a death.
		Debug.Log("Calculating manas: "+manasTaken+"/"+totalManas);
		float manaPart = 0;

		if (complete)
		{
			manaPart = yellowManasTaken;
		}

		return manaPart;
	}

	private void ChangeCamera(int cam, bool activate)
	{
		// The camera and its AudioListener are switched together, so only the active view listens.
		levelCameras[cam].GetComponentInChildren<Camera>().enabled = activate;
		levelCameras[cam].GetComponentInChildren<AudioListener>().enabled = activate;
	}

	private void OnInterstitialClosed()
	{
		// Restores the time scale saved just before the ad was shown, then preloads the next ad.
		Time.timeScale = lastTimeScale;
		AdsManager.Instance.PreloadInterstitial ();
	}

	public States CurrentState
	{
		get { return currentState; }
	}
}
