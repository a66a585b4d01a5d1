using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a clean engine stand-in, a fresh persistent data folder, the language
/// manager forgotten, and helpers to run frames and feed input as the host does.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected const float FrameSeconds = 1f / 60f;
	private readonly string dataPath;

	protected GameTest()
	{
		Host.Reset();
		Host.Echo = false;
		typeof(LanguageManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = dataPath;
	}

	public void Dispose()
	{
		Host.Reset();
		if (Directory.Exists(dataPath))
		{
			Directory.Delete(dataPath, true);
		}
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Host.Frame(FrameSeconds);
		}
	}

	protected static void Run(float seconds)
	{
		Frames(Mathf.CeilToInt(seconds / FrameSeconds));
	}

	protected static bool RunUntil(Func<bool> done, float maxSeconds)
	{
		for (float t = 0f; t < maxSeconds; t += FrameSeconds)
		{
			if (done())
			{
				return true;
			}
			Host.Frame(FrameSeconds);
		}
		return done();
	}

	/// <summary>Holds a key for some seconds, then releases it and runs one more frame.</summary>
	protected static void Press(KeyCode key, float holdSeconds = FrameSeconds)
	{
		Input.SetKey(key, true);
		Run(holdSeconds);
		Input.SetKey(key, false);
		Host.Frame(FrameSeconds);
	}

	/// <summary>Runs one frame with a single touch.</summary>
	protected static void Touch(int finger, Vector2 position, TouchPhase phase)
	{
		Input.SetTouches(new Touch(finger, position, phase));
		Host.Frame(FrameSeconds);
	}

	/// <summary>A new object, inactive until the test sets its fields and activates it.</summary>
	protected static GameObject Inactive(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>Loads the level scene of the example and runs until the pair is playing.</summary>
	protected static LevelManager LoadLevel()
	{
		LevelScene.Register();
		Application.LoadLevel(LevelScene.Name);
		Host.Frame(FrameSeconds);
		LevelManager manager = UnityEngine.Object.FindObjectOfType<LevelManager>();
		Assert.True(RunUntil(() => manager.CurrentState == LevelManager.States.Playing, 3f));
		return manager;
	}

	protected static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	/// <summary>Fails when a script threw during the frames run so far.</summary>
	protected static void AssertNoErrors()
	{
		Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));
	}
}
