/*
 * Builds the level-selection grid each time the menu is enabled, treating the buttons under levels
 * as one button per level in level order. It picks which levels to show, sums their scores into a
 * mana total, and gives each shown button one of three looks: locked, unlockable, or open with its
 * stars. PlayLevel then loads an open level's scene, unlocks an unlockable one, or pauses the game
 * behind a panel showing the manas still needed, which DismissDarken closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelSelectionMenu : BaseMenu
{
    public MainMenu mainMenu;
    public Transform levels;
    /// <summary>
    /// Explicit level indices to show; when it is empty, OnEnable shows levels in order up to the
    /// first unplayed one.
    /// </summary>
    public int[] levelsEnabled;
    public Color normalLevelColor;
    public Color normalLevelWithRecordColor;
    public Color allStarsLevelColor;
    public Color nextLevelColor;
    public Color manaColor;
    public string normalSpriteName;
    public string normalSpriteWithRecordName;
    public string nextSpriteName;

    public GameObject loadingScreen;

    public float maxDistanceForLocksToMove;
    public float maxSpeedForLocksToMove;
    public UILabel manasCount;
    public UIPanel darkenPanel;
    /// <summary>
    /// Buttons found under levels; a button's position in this list is its level index.
    /// </summary>
    List<UIButton> buttons;

    /// <summary>
    /// Sum of the shown levels' scores, computed in OnEnable and compared with each level's
    /// yellowCristalsToOpen.
    /// </summary>
    int totalYellowManas;

    public AudioClip unlockSound;

    void OnEnable()
    {
        // GetComponentsInChildren skips inactive objects by default, which is why OnDisable
        // reactivates every button before the next enable.
        buttons = new List<UIButton>(levels.GetComponentsInChildren<UIButton>());
        foreach (UIButton button in buttons)
        {
            button.gameObject.SetActive(false);
        }

        List<int> levelsToShow = new List<int>();
        if (levelsEnabled.Length == 0)
        {
            // With levels 0 and 1 played and level 2 not, the list becomes 0, 1, 2: the first
            // unplayed level is included and then the loop stops.
            for (int level = 0; level < Singleton<GameManager>.Instance.worldData[0].levels.Length; level++)
            {
                levelsToShow.Add(level);
                if (!Singleton<GameManager>.Instance.worldData[0].levels[level].played)
                {
                    break;
                }
            }
        }
        else
        {
            levelsToShow = new List<int>(levelsEnabled);
        }

        totalYellowManas = 0;
        // Sums the scores of the levels listed in levelsToShow.
        for (int currentLevel = 0; currentLevel < levelsToShow.Count; currentLevel++)
        {
            totalYellowManas += (int)Singleton<GameManager>.Instance.worldData[0].levels[levelsToShow[currentLevel]].score;
        }

        // Shows two digits, so 7 appears as "07"; a total of zero shows "-".
        manasCount.text = totalYellowManas == 0 ? "-" : totalYellowManas.ToString("00");

        for (int levelToShow = 0; levelToShow < levelsToShow.Count; levelToShow++)
        {
            int realLevel = levelsToShow[levelToShow];
            buttons[realLevel].isEnabled = true;
            buttons[realLevel].gameObject.SetActive(true);
            buttons[realLevel].defaultColor = normalLevelColor;
            buttons[realLevel].normalSprite = normalSpriteName;

            Level level = Singleton<GameManager>.Instance.worldData[0].levels[realLevel];

            // Locked and short of manas: the lock shows its count and its animation stays still.
            // GodMode skips both lock cases, so with it every shown level is open.
            if (!Singleton<GameManager>.Instance.GodMode && level.locked && totalYellowManas < level.yellowCristalsToOpen)
            {
                buttons[realLevel].transform.GetChild(0).gameObject.SetActive(true);
                buttons[realLevel].transform.GetChild(0).GetComponent<LevelLock>().Configure(level.yellowCristalsToOpen);
                Animator lockAnimator = buttons[realLevel].GetComponentInChildren<Animator>();
                lockAnimator.enabled = false;
            }
            else if (!Singleton<GameManager>.Instance.GodMode && IsLevelUnlockable(buttons[realLevel]))
            {
                // Locked but affordable: the lock stays and is animated, and the child scale
                // tweens (not the button's own) are started.
                Transform lockTransf = buttons[realLevel].transform.GetChild(0);
                lockTransf.gameObject.SetActive(true);
                lockTransf.GetComponent<LevelLock>().Configure(level.yellowCristalsToOpen);
                Animator lockAnimator = buttons[realLevel].GetComponentInChildren<Animator>();
                lockAnimator.enabled = true;

                TweenScale[] tws = buttons[realLevel].GetComponentsInChildren<TweenScale>();
                foreach (TweenScale tw in tws)
                {
                    if (tw.transform != buttons[realLevel].transform)
                    {
                        tw.enabled = true;
                    }
                }
            }
            else
            {
                buttons[realLevel].transform.GetChild(0).gameObject.SetActive(false);

                // For an open level, the floored score picks which child to light, capped at 3, so
                // a score of 2.6 activates child 2; child 0 is the lock.
                int stars = Mathf.FloorToInt(level.score);

                Debug.Log("stars: " + stars);
                if (stars > 0)
                {
                    stars = Mathf.Min(3, stars);
                    buttons[realLevel].transform.GetChild(stars).gameObject.SetActive(true);
                    buttons[realLevel].transform.GetChild(stars).GetComponent<UISprite>().color = manaColor;
                    buttons[realLevel].defaultColor = normalLevelWithRecordColor;
                    buttons[realLevel].normalSprite = normalSpriteWithRecordName;
                    if (stars == 3)
                    {
                        // Three stars also switches the button to the all-stars colour.
                        buttons[realLevel].defaultColor = allStarsLevelColor;
                    }
                }

                // Hides every child that carries a fade tween; PlayLevel uses these tweens to fade
                // out a lock.
                TweenAlpha[] tweens = buttons[realLevel].GetComponentsInChildren<TweenAlpha>();
                foreach (TweenAlpha tween in tweens)
                {
                    tween.gameObject.SetActive(false);
                }
            }
        }

        // Marks every level that is unlocked but not yet played as the next one. This walks all
        // levels, not only the shown ones, so buttons needs an entry for each level.
        for (int levelIdx = 0; levelIdx < Singleton<GameManager>.Instance.worldData[0].levels.Length; levelIdx++)
        {
            Level level = Singleton<GameManager>.Instance.worldData[0].levels[levelIdx];
            if (!level.locked && !level.played)
            {
                ShowUnlockedLevel(buttons[levelIdx]);
            }
        }
    }

    void OnDisable()
    {
        foreach (UIButton button in buttons)
        {
            button.gameObject.SetActive(true);
        }
    }


    public void OnBack()
    {
        GoBack();
    }

    public void PlayLevel(UIButton button)
    {
        // For open levels, the button's name is used as the scene name.
        if (IsLevelPlayable(button))
        {
            StartCoroutine(LoadLevelWithLoadingScreen(button.name));
        }
        else if (IsLevelUnlockable(button))
        {
            TweenAlpha[] tws = button.GetComponentsInChildren<TweenAlpha>();
            foreach (TweenAlpha tw in tws)
            {
                // Fades the lock from opaque to transparent and stops its animation, then plays
                // the unlock sound, records the unlock for world 0 and marks the button as the
                // next level.
                tw.from = 1;
                tw.to = 0;
                tw.enabled = true;
            }
            Animator lockAnimator = button.GetComponentInChildren<Animator>();
            lockAnimator.enabled = false;

            Singleton<GameManager>.Instance.SoundSystem.PlayFX(audio, unlockSound, true);


            Singleton<GameManager>.Instance.UnlockLevel(0, ButtonToLevelIdx(button));
            ShowUnlockedLevel(button);
        }
        else
        {
            // Not enough manas: shows the needed count and freezes game time with timeScale 0
            // until DismissDarken sets it back to 1.
            darkenPanel.gameObject.SetActive(true);
            Level level = Singleton<GameManager>.Instance.worldData[0].levels[ButtonToLevelIdx(button)];
            darkenPanel.GetComponent<ManasNeededMenu>().Configure(level.yellowCristalsToOpen);
            Time.timeScale = 0;
        }
    }

    int ButtonToLevelIdx(UIButton button)
    {
        return buttons.IndexOf(button);
    }

    bool IsLevelPlayable(UIButton button)
    {
        int level = ButtonToLevelIdx(button);
        Level levelData = Singleton<GameManager>.Instance.worldData[0].levels[level];
        return (!levelData.locked);
    }

    bool IsLevelUnlockable(UIButton button)
    {
        int level = ButtonToLevelIdx(button);
        Level levelData = Singleton<GameManager>.Instance.worldData[0].levels[level];
        // A level is unlockable when it is locked yet affordable from the total computed in
        // OnEnable; for example, a level needing 10 with 12 collected qualifies.
        return levelData.locked && levelData.yellowCristalsToOpen <= totalYellowManas;
    }

    public IEnumerator ShakeLock(Transform button)
    {
        while (true)
        {
            for (int shakeIdx = 0; shakeIdx < 10; shakeIdx++)
            {

            }
            yield return new WaitForSeconds(2);
        }
    }

    /// <summary>
    /// Logs a StartLevel event with the scene name, shows the loading screen and waits one frame
    /// before loading, so the screen can appear.
    /// </summary>
    public IEnumerator LoadLevelWithLoadingScreen(string level)
    {
        Zenbevan.StatisticsManager.Instance.TrackEvent("StartLevel", new Dictionary<string, string>(){
            {"Level", level},
        }, false);
        loadingScreen.SetActive(true);
        yield return null;
        Application.LoadLevel(level);
    }

    /// <summary>
    /// Marks a button as the next level to play with its own colour, sprite and tween.
    /// </summary>
    public void ShowUnlockedLevel(UIButton button)
    {
        button.defaultColor = nextLevelColor;
        button.normalSprite = nextSpriteName;
        button.GetComponent<UITweener>().enabled = true;
    }

    public override void GoBack()
    {
        // After the base behaviour, reopens the main menu when one is linked.
        base.GoBack();
        if (mainMenu != null)
        {
            mainMenu.gameObject.SetActive(true);
        }
    }

    public void DismissDarken()
    {
        darkenPanel.gameObject.SetActive(false);
        Time.timeScale = 1;
    }
}
