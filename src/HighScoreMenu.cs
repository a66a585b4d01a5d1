/*
 * Shows one level's local high-score table at a time and lets the player page through the levels,
 * wrapping at both ends and passing over tutorial levels. Each page writes names and points into
 * two labels, one entry per line, so the two columns line up row by row.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class HighScoreMenu : BaseMenu
{
    public MainMenu mainMenu;
    public UILabel namesText;
    public UILabel scoresText;
    public UILabel levelNameText;

    int currentLevel;

    void OnEnable()
    {
        // Always reopens on the first level's table, and paging starts from it.
        currentLevel = 0;
        ShowHighScores(0);
    }

    public override void GoBack()
    {
        base.GoBack();
        if (mainMenu != null)
        {
            mainMenu.gameObject.SetActive(true);
        }
    }

    void ShowHighScores(int level)
    {
        string levelName = Singleton<GameManager>.Instance.worldData[0].levels[level].name;
        levelNameText.text = levelName;

        List<ScoreData> scores = Singleton<GameManager>.Instance.ScoreManager.GetHighscores(level);
        scoresText.text = string.Empty;
        StringBuilder namesBuilder = new StringBuilder();
        StringBuilder scoresBuilder = new StringBuilder();

        for (int scoreIdx = 0; scoreIdx < scores.Count; scoreIdx++)
        {
            // Each entry is cast to PointsScore and adds one line to each column.
            PointsScore se = scores[scoreIdx] as PointsScore;
            namesBuilder.AppendLine(se.name);
            scoresBuilder.AppendLine(se.points.ToString());
        }

        namesText.text = namesBuilder.ToString();
        scoresText.text = scoresBuilder.ToString();
    }

    public void PriorLevel()
    {
        // Going back from the first level wraps to the last one; a tutorial level is stepped over
        // by calling this method again.
        if (currentLevel == 0)
        {
            currentLevel = Singleton<GameManager>.Instance.worldData[0].levels.Length - 1;
        }
        else
        {
            currentLevel--;    
        }

        if (Singleton<GameManager>.Instance.worldData[0].levels[currentLevel].tutorial)
        {
            PriorLevel();
        }
        else
        {
            ShowHighScores(currentLevel);
        }
    }

    public void NextLevel()
    {
        // Wraps forward with modulo: with 5 levels, index 4 goes to 0. Tutorial levels are skipped
        // by recursing.
        currentLevel = (currentLevel + 1) % Singleton<GameManager>.Instance.worldData[0].levels.Length;

        if (Singleton<GameManager>.Instance.worldData[0].levels[currentLevel].tutorial)
        {
            NextLevel();
        }
        else
        {
            ShowHighScores(currentLevel);
        }
    }

    public void ShowGlobalHighscores()
    {
        Zenbevan.ScoresManager.Instance.ShowLeaderboards();
    }
}
