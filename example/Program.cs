// The start: does the engine's part for one level. It registers the level scene, loads it, runs
// frames at 60 a second with scripted key presses (a joint jump, a split, a rider attack, a rider
// jump that ends in the rejoin) until the end-of-level results show, lets the summary finish, and
// prints what the game logged and the summary's values.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	const float FrameSeconds = 1f / 60f;

	public static int Main()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "runner-example-" + Guid.NewGuid().ToString("N"));
		LevelScene.Register();
		Application.LoadLevel(LevelScene.Name);
		Host.Frame(FrameSeconds);

		LevelManager manager = UnityEngine.Object.FindObjectOfType<LevelManager>();
		RunUntil(() => manager.CurrentState == LevelManager.States.Playing, 5f);
		Run(0.5f);
		Press(KeyCode.Space, 0.15f);
		Run(1.5f);
		// A short split: the rider falls past the mount to the floor, attacks there, then jumps
		// and rejoins the mount on the way up through its MountCollision trigger.
		Press(KeyCode.UpArrow, 0.05f);
		Run(1.2f);
		Press(KeyCode.RightArrow, 0.05f);
		Run(0.5f);
		Press(KeyCode.UpArrow, 0.1f);
		Run(1f);

		EndOfLevel end = manager.endLevelMenu.GetComponent<EndOfLevel>();
		RunUntil(() => manager.endLevelMenu.activeSelf, 20f);
		Run(8f);

		Console.WriteLine();
		Console.WriteLine("Pair state after the run: " + manager.player.CurrentState);
		Console.WriteLine("Time: " + end.timeValue.text);
		Console.WriteLine("Crystals: " + end.manaValue.text);
		Console.WriteLine("Score: " + end.scoreLabel.text);
		Console.WriteLine("Stars: " + string.Join(" ", Array.ConvertAll(end.stars, s => s.fillAmount.ToString("0.0"))));
		return 0;
	}

	static void Run(float seconds)
	{
		for (float t = 0f; t < seconds; t += FrameSeconds)
		{
			Host.Frame(FrameSeconds);
		}
	}

	static void RunUntil(Func<bool> done, float maxSeconds)
	{
		for (float t = 0f; t < maxSeconds && !done(); t += FrameSeconds)
		{
			Host.Frame(FrameSeconds);
		}
	}

	static void Press(KeyCode key, float holdSeconds)
	{
		Input.SetKey(key, true);
		Run(holdSeconds);
		Input.SetKey(key, false);
		Host.Frame(FrameSeconds);
	}
}
