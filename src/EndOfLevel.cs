/*
 * Runs the end-of-level results panel. Configure stores the level's results, hides every stat and
 * disables the buttons, then starts two coroutines side by side: PlayScoreAnimation reveals time,
 * mana, score, ranks, stars and name entry one after another, and checkForEnd jumps straight to
 * the final state through FillAllValues when a key is pressed. If the animation ends first it
 * stops the key watcher and enables the buttons itself; if a key comes first, FillAllValues stops
 * every coroutine and enables the buttons after a short wait. Restart, ReturnToMainMenu and
 * NextLevel each call SaveData before leaving.
 */
using System.Collections;
using UnityEngine;

public class EndOfLevel : MonoBehaviour
{
    /// <summary>
    /// Fill amount for a star whose slot is only half earned, one entry per star; FillAllValues and
    /// ShowStars use it the same way.
    /// </summary>
    public float[] starsHalfFillLevel = new float[] { .5f, .5f, .5f };
    public UILabel playersNameLabel;
    public UIInput playersName;
    public UILabel scoreLabel;
    public UILabel timeLabel;
    public UILabel timeValue;
    public UILabel manaLabel;
    public UILabel manaValue;
    public UILabel[] rankLabels;
    public UIButton[] buttons;
    public GameObject starsContainer;
    public UISprite[] stars;
    public UISprite[] starsFlames;
    public GameObject perfectLabel;
    public UIButton mainMenuButton;
    public UIButton restartButton;
    public UIButton nextButton;
    public GameObject loadingScreen;

    public float numbersFlipTime = 1f;
    public float rankFlipTime = .5f;

    public bool showNextAfterEnd = true;
    public bool showRestartAfterEnd = true;


    int levelNumber;
    int score;
    int manaPoints;
    int totalManaPoints;
    float levelTime;
    bool levelComplete;
    LevelManager levelManager;
    float levelStars;
    bool perfect = false;

    /// <summary>
    /// Scene positions of the restart and next buttons, captured in Awake. Configure moves restart
    /// onto nextPosition after a failed level and uses these values to put both back for a
    /// completed one.
    /// </summary>
    Vector3 restartPosition;
    Vector3 nextPosition;

    /// <summary>
    /// Set once NextLevel's scene change has started; Restart, ReturnToMainMenu and NextLevel all
    /// return early while it is true.
    /// </summary>
    private bool loading;
    
    public void Awake()
    {
        restartPosition = restartButton.transform.position;
        nextPosition = nextButton.transform.position;
    }

    public void Configure(int level, int points, int mana, int totalManas, float seconds, bool complete, float starsAmount, LevelManager lm)
    {
        timeValue.text = "00:00";
        levelNumber = level;
        score = points;
        manaPoints = mana;
        totalManaPoints = totalManas;
        levelTime = seconds;
        levelComplete = complete;
        levelStars = starsAmount;
        levelManager = lm;
        // Perfect needs every mana collected and exactly 3 stars, so 2.9 stars is not perfect.
        perfect = manaPoints == totalManaPoints && levelStars == 3;

        if (perfectLabel != null)
        {
            perfectLabel.SetActive(false);
        }

        // Buttons and their key navigation stay off until the results are fully shown.
        foreach (UIButton button in buttons)
        {
            button.isEnabled = false;
            button.gameObject.GetComponent<UIKeyNavigation>().enabled = false;
        }

        if (starsContainer != null)
        {
            starsContainer.SetActive(false);
        }

        if (playersName != null)
        {
            playersName.gameObject.SetActive(false);
            playersNameLabel.gameObject.SetActive(false);
        }

        timeLabel.enabled = false;
        timeValue.enabled = false;
        manaLabel.enabled = false;
        manaValue.enabled = false;
        scoreLabel.enabled = false;
        foreach (UILabel label in rankLabels)
        {
            label.enabled = false;
        }
        foreach (UISprite star in stars)
        {
            star.fillAmount = 0;
        }

        foreach (UISprite flame in starsFlames)
        {
            flame.gameObject.SetActive(false);
        }

        StartCoroutine(PlayScoreAnimation(1f, .5f));

        // Started by name so that PlayScoreAnimation can stop it with StopCoroutine(string), which
        // only finds coroutines that were started by a string.
        StartCoroutine("checkForEnd");

        if (levelComplete)
        {
			
			// When credits follow this level, the main menu button is hidden and NextLevel leads
			// to the Credits scene.
			if(levelManager.showCreditsAfterEnd)
			{
				mainMenuButton.gameObject.SetActive(false);
			}
			
            //Run of the mill level - play button is next one
            restartButton.gameObject.SetActive(false);
            // Each button is hidden first and shown again only if its flag allows; it then goes
            // back to the position Awake captured.
            if (showRestartAfterEnd)
            {
                restartButton.gameObject.SetActive(true);
                restartButton.transform.position = restartPosition;
            }

            nextButton.gameObject.SetActive(false);
            if (showNextAfterEnd)
            {
                nextButton.gameObject.SetActive(true);
                nextButton.transform.position = nextPosition;
            }
        }
        else
        {
            // On a failed level next is hidden and restart takes its place.
            restartButton.gameObject.SetActive(true);
            restartButton.transform.position = nextPosition;
            nextButton.gameObject.SetActive(false);
        }
    }

    public void SaveData()
    {
        if (levelComplete && playersName != null)
        {
            // levelNumber is one-based here: level 3 stores its score in slot 2, and
            // ShowLoadingScreenAndGo then loads levels[3], which is the next level.
            int level = levelNumber - 1; 
            // Stores the score locally under the typed name, then posts it to the online board
            // whose id is looked up for the same slot.
            Singleton<GameManager>.Instance.ScoreManager.AddSocre(new PointsScore() { name = playersName.value, points = score }, level);

            //Android has no level intro level, so it has a different set of boards.
            string levelLead = (Zenbevan.ScoresManager.Instance as AestharScoresManager).AndroidLevelId[level];

            Zenbevan.ScoresManager.Instance.SendHighscore(levelLead, score);
        }
    }

    /// <summary>
    /// Unlike NextLevel, this does not set loading or show the loading screen; it starts the
    /// panel's fade and lets the level manager restart.
    /// </summary>
    public void Restart()
    {
        if (loading)
        {
            return;
        }
        SaveData();
        GetComponent<TweenAlpha>().enabled = true;
        levelManager.RestartLevel();
    }

    public void ReturnToMainMenu()
    {
        if (loading)
        {
            return;   
        }
        SaveData();
        loadingScreen.SetActive(true);
        Singleton<GameManager>.Instance.GoToMainMenu();
    }

    public void NextLevel()
    {
        if (loading)
        {
            return;
        }
        SaveData();

        StartCoroutine(ShowLoadingScreenAndGo());
    }

    IEnumerator ShowLoadingScreenAndGo()
    {
        loadingScreen.SetActive(true);
        loading = true;
        // Waits one frame so the loading screen that was just activated can be drawn before the
        // scene load begins.
        yield return null;


        if (levelManager.showCreditsAfterEnd)
        {
            Application.LoadLevel("Credits");
        }
        else if (Singleton<GameManager>.Instance.CanPlayNextLevel(levelNumber))
        {
            // levels is zero-based while levelNumber is one-based, so this index gives the level
            // after the current one.
            Application.LoadLevel(Singleton<GameManager>.Instance.worldData[0].levels[levelNumber].name);
        }
        else
        {
            Singleton<GameManager>.Instance.ShouldGoToSelectLevel = true;
            Singleton<GameManager>.Instance.GoToMainMenu();
        }
    }

    IEnumerator checkForEnd()
    {
        // Key presses in the first 0.3 s are ignored, so a press made as the panel appears does
        // not skip the animation at once.
        yield return new WaitForSeconds(0.3f);
        while (true)
        {
            if (Input.anyKeyDown)
            {
                FillAllValues();
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Counts the label up from 0 to val over numbersFlipTime seconds, flooring to whole numbers
    /// and appending rightText. With val 12, format "000" and rightText "/020", the halfway point
    /// shows "006/020". The last pass can push accumTime past 1, but Lerp clamps, so the label ends
    /// on "012/020".
    /// </summary>
    IEnumerator FlipLabelNumber(UILabel label, float val, string format, string rightText)
    {
        float accumTime = 0;
        label.text = "0";

        while (accumTime <= 1f)
        {
            accumTime += Time.deltaTime / numbersFlipTime;
            float value = Mathf.Lerp(0f, val, accumTime);
            label.text = Mathf.FloorToInt(value).ToString(format);
            if (!string.IsNullOrEmpty(rightText))
            {
                label.text += rightText;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Uses the same count-up for a duration shown as minutes and seconds, so 125 s ends as
    /// "02:05". The first frame replaces the starting "0:00" with the two-digit form.
    /// </summary>
    IEnumerator FlipLabelTime(UILabel label, float time)
    {
        float accumTime = 0;
        label.text = "0:00";

        while (accumTime <= 1f)
        {
            accumTime += Time.deltaTime / numbersFlipTime;
            float value = Mathf.Lerp(0f, time, accumTime);
            int minutes = Mathf.FloorToInt(value / 60);
            int seconds = Mathf.FloorToInt(value % 60);
            label.text = minutes.ToString("00") + ":" + seconds.ToString("00");
            yield return null;
        }
    }

    public void FillAllValues()
    {
        // Stops the reveal animation and any count-ups still running, so they cannot overwrite the
        // final text set below.
        StopAllCoroutines();

        timeLabel.enabled = true;
        timeValue.enabled = true;
        manaLabel.enabled = true;
        manaValue.enabled = true;
        scoreLabel.enabled = true;
        int minutes = Mathf.FloorToInt(levelTime / 60);
        int seconds = Mathf.FloorToInt(levelTime % 60);
        timeValue.text = string.Format("{0:00}:{1:00}", minutes, seconds);
        // Uses the same three-digit format as the animated label: 12 of 20 shows "012/020".
        manaValue.text = manaPoints.ToString("000") + "/" + totalManaPoints.ToString("000");
        scoreLabel.text = score.ToString("000000");
        if (levelComplete)
        {
            foreach (UILabel label in rankLabels)
            {
                label.enabled = true;
            }
            if (starsContainer != null)
            {
                starsContainer.SetActive(true);
                float[] starFillLevel = new float[3];
                // Each star is empty below its half mark, full from its whole mark and half-filled
                // in between. For 1.7 stars, star 0 is full, star 1 gets starsHalfFillLevel[1] and
                // star 2 is empty.
                starFillLevel[0] = levelStars < .5f ? 0f : (levelStars >= 1f) ? 1f : starsHalfFillLevel[0];
                starFillLevel[1] = levelStars < 1.5f ? 0f : (levelStars >= 2f) ? 1f : starsHalfFillLevel[1];
                starFillLevel[2] = levelStars < 2.5f ? 0f : (levelStars >= 3f) ? 1f : starsHalfFillLevel[2];

                for (int starIdx = 0; starIdx < 3; starIdx++)
                {
                    stars[starIdx].fillAmount = starFillLevel[starIdx];
                }

                for (int starIdx = 0; starIdx < 3; starIdx++)
                {
                    // Flames show only on fully filled stars.
                    starsFlames[starIdx].gameObject.SetActive(starFillLevel[starIdx] == 1f);
                }
            }

            if (playersName != null)
            {
                playersNameLabel.gameObject.SetActive(true);
                playersName.gameObject.SetActive(true);
            }

            if (perfect && perfectLabel != null)
            {
                perfectLabel.SetActive(true);
            }
        }

        // The 0.2 s wait in enableButtons leaves a gap between the key press that skipped the
        // animation and the buttons becoming usable.
        StartCoroutine(enableButtons());
    }

    IEnumerator enableButtons()
    {
        yield return new WaitForSeconds(.2f);
        foreach (UIButton button in buttons)
        {
            button.isEnabled = true;
            button.gameObject.GetComponent<UIKeyNavigation>().enabled = true;
        }
    }

    /// <summary>
    /// Reveals each stat in turn and waits numbersFlipTime after each, so one count-up ends before
    /// the next starts. Rank labels then appear one per rankFlipTime. Stars, name entry and the
    /// perfect label follow only for a completed level.
    /// </summary>
    IEnumerator PlayScoreAnimation(float time, float initialDelay)
    {
        yield return new WaitForSeconds(initialDelay);
        timeLabel.enabled = true;
        timeValue.enabled = true;
        StartCoroutine(FlipLabelTime(timeValue, levelTime));
        yield return new WaitForSeconds(numbersFlipTime);
        manaLabel.enabled = true;
        manaValue.enabled = true;
        StartCoroutine(FlipLabelNumber(manaValue, manaPoints, "000", "/" + totalManaPoints.ToString("000")));
        yield return new WaitForSeconds(numbersFlipTime);
        scoreLabel.enabled = true;
        StartCoroutine(FlipLabelNumber(scoreLabel, score, "000000", null));
        yield return new WaitForSeconds(numbersFlipTime);
        if (levelComplete)
        {
            foreach (UILabel label in rankLabels)
            {
                label.enabled = true;
                yield return new WaitForSeconds(rankFlipTime);
            }
            if (starsContainer != null)
            {
                starsContainer.SetActive(true);
                StartCoroutine(ShowStars());
            }

            if (playersName != null)
            {
                playersNameLabel.gameObject.SetActive(true);
                playersName.gameObject.SetActive(true);
            }

            if (perfect && perfectLabel != null)
            {
                perfectLabel.SetActive(true);
            }
        }

        // Reached only if no key skipped the animation; after this a later key press no longer
        // calls FillAllValues.
        StopCoroutine("checkForEnd");
        
        foreach (UIButton button in buttons)
        {
            button.isEnabled = true;
            button.gameObject.GetComponent<UIKeyNavigation>().enabled = true;
        }
    }

    /// <summary>
    /// Fills the earned stars one after another, each over 0.5 s, using the same thresholds as
    /// FillAllValues. Empty stars are skipped without waiting, and each star's flame appears once
    /// that star is full.
    /// </summary>
    IEnumerator ShowStars()
    {
        float[] starFillLevel = new float[3];
        starFillLevel[0] = levelStars < .5f ? 0f : (levelStars >= 1f) ? 1f : starsHalfFillLevel[0];
        starFillLevel[1] = levelStars < 1.5f ? 0f : (levelStars >= 2f) ? 1f : starsHalfFillLevel[1];
        starFillLevel[2] = levelStars < 2.5f ? 0f : (levelStars >= 3f) ? 1f : starsHalfFillLevel[2];

        for (int starIdx = 0; starIdx < 3; starIdx++)
        {
            if (starFillLevel[starIdx] > 0f)
            {
                float t = 0;

                while (t < 1f)
                {
                    t += Time.deltaTime / .5f;
                    stars[starIdx].fillAmount = Mathf.Lerp(0f, starFillLevel[starIdx], t);
                    yield return null;
                }

                starsFlames[starIdx].gameObject.SetActive(starFillLevel[starIdx] == 1f);
            }

        }
    }
}
