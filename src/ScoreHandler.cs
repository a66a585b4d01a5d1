/*
 * Keeps a dictionary from level index to a sorted list of ScoreData. A subclass fills it through
 * LoadAll, which runs from the constructor, and decides how scores are saved and cleared.
 */
using System.Collections.Generic;

[System.Serializable]

public class LevelScore {
		
	public int level;
	public List<ScoreData> scores;

	public LevelScore() {}
}

public abstract class ScoreHandler {
	protected Dictionary<int,List<ScoreData>> currentScoresLoaded = new Dictionary<int, List<ScoreData>>();

	public ScoreHandler() {
		// This runs before any subclass constructor body, so LoadAll cannot rely on fields set
		// there.
		LoadAll();
	}

	public abstract void SaveScores();

	public abstract void Clear();
	
	protected abstract void LoadAll();

	public virtual void AddScore (ScoreData score, int levelIdx) {
		List<ScoreData> tempCurrScores = new List<ScoreData>();
		if (currentScoresLoaded.ContainsKey(levelIdx)) {
			tempCurrScores = currentScoresLoaded[levelIdx];	
		} 
		tempCurrScores.Add(score);
		tempCurrScores.Sort();
		currentScoresLoaded[levelIdx] = tempCurrScores;
	}
	/// <summary>
	/// Returns the stored list itself, so changes made by callers alter the stored scores. An
	/// unknown level gets a new empty list, which is not stored.
	/// </summary>
	public virtual List<ScoreData> GetScoresFor (int levelIdx) {
		List<ScoreData> tempCurrScores = new List<ScoreData>();
		if (currentScoresLoaded.ContainsKey(levelIdx)) {
			tempCurrScores = currentScoresLoaded[levelIdx];	
		} 
		return tempCurrScores;
	}

}
