using System;

[Serializable]
public class Level
{
	/// <summary>
	/// Scene name, also shown in the high scores.
	/// </summary>
	public string name;
	public bool tutorial;
	public bool locked;
	public bool played;
	/// <summary>
	/// Best stars reached.
	/// </summary>
	public float score;
	public int yellowCristalsToOpen;
}
