/*
 * Keeps each level's score list in scores.xml under Application.persistentDataPath, using
 * XmlSerializer. Because the dictionary is not written directly, its entries are flattened into a
 * list of LevelScore pairs. LoadAll runs from the base constructor and rebuilds the dictionary
 * from the file. SaveScores rewrites the whole file, and Clear empties memory and deletes the
 * file.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;

public class LocalScoreHandler : ScoreHandler{

	public LocalScoreHandler () {
	}

	public override void SaveScores() {
		// Opening the path this way replaces any earlier contents rather than appending.
		TextWriter writer = new StreamWriter(Application.persistentDataPath+"/scores.xml");
		List<LevelScore> currentScores = new List<LevelScore>();
		foreach (int key in currentScoresLoaded.Keys) {
			// Each level becomes one LevelScore entry that holds the level's in-memory list.
			currentScores.Add(new LevelScore() {level = key, scores=currentScoresLoaded[key]});
		}
		XmlSerializer ser = new XmlSerializer (typeof(List<LevelScore>));
		ser.Serialize (writer, currentScores);
		writer.Close();
	}

	protected override void LoadAll() {
		// A missing file leaves the dictionary empty instead of failing.
		this.currentScoresLoaded = new Dictionary<int, List<ScoreData>>();
		if (File.Exists(Application.persistentDataPath+"/scores.xml")) {
			XmlSerializer ser = new XmlSerializer(typeof(List<LevelScore>));
			// The reader is closed even when the file cannot be read or lists a level twice.
			using (TextReader tr = new StreamReader(Application.persistentDataPath+"/scores.xml")) {
				List<LevelScore> scoresP = (List<LevelScore>)ser.Deserialize(tr);
				foreach (LevelScore ls in scoresP) {
					this.currentScoresLoaded.Add(ls.level,ls.scores);
				}
			}
		} 
	}


	public override void Clear() {
		this.currentScoresLoaded.Clear();
		if (File.Exists(Application.persistentDataPath+"/scores.xml")) {
			File.Delete(Application.persistentDataPath+"/scores.xml");
		}
	
	}
}
