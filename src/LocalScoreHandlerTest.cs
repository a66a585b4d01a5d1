/*
 * Drives a ScoreManager backed by LocalScoreHandler: it adds two scores to level 1 and two to
 * level 2, then logs each level-1 highscore. TearUp and TearDown are empty hooks that TestManager
 * calls around Execute.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalScoreHandlerTest
{
	public void TearUp()
	{
	}
	
	public void TearDown()
	{
	}

	public void Execute()
	{
		ScoreManager mgr = new ScoreManager(new LocalScoreHandler());

		PointsScore score = new PointsScore() {name = "Alice", points = 100};
		mgr.AddSocre(score, 1);

		score = new PointsScore() {name = "Bob", points = 200};
		mgr.AddSocre(score, 1);

		score = new PointsScore() {name = "Carol", points = 300};
		mgr.AddSocre(score, 2);

		score = new PointsScore() {name = "Dave", points = 400};
		mgr.AddSocre(score, 2);

		List<ScoreData> points = mgr.GetHighscores(1);

		// The foreach casts each ScoreData to PointsScore, so an entry of any other type throws
		// InvalidCastException.
		foreach(PointsScore ps in points)
		{
			Debug.Log(string.Format("{0} has {1} points in level 1", ps.name, ps.points));
		}
	}
}
