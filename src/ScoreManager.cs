/**
	Encapsulates the management of simple scoring systems.

	The object takes a ScoreHandler so that we could change the score persistent mode
	from a local one to a remote one for example.

	We keep track of scores identifyng different levels :P

**/
using UnityEngine;  
using System.Collections.Generic;
using System.Xml.Serialization;

public class ScoreManager {
	
	private ScoreHandler scoreHandler;
	
	public ScoreManager(ScoreHandler sh) {
		scoreHandler = sh;
	}

	/**
		Adds score to the given level. The score is persisted!
	/**/
	public virtual void AddSocre(ScoreData sd,int level) {
		// Each add rewrites the whole stored table through the handler before returning.
		scoreHandler.AddScore(sd,level);
		scoreHandler.SaveScores();
		
	}
	/**
		Returns the level scores of the given level.
	**/
	public virtual List<ScoreData> GetHighscores(int level) {
		// The returned list can be the handler's own stored list, so changing it changes the held
		// scores.
		return scoreHandler.GetScoresFor(level);
	}
	
	/**
		Removes the highscores from the system by calling its handler's method.
	**/
	public virtual void Clear() {
		scoreHandler.Clear();
	}
	
}
