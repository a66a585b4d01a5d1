using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The game's persistent manager: settings, progress, sound and local scores. Settings and
/// progress are kept in savegame.xml under Application.persistentDataPath.
/// </summary>
public class GameManager : Singleton<GameManager>
{
	public WorldData[] worldData;
	public SongForLevel[] levelSongs;
	public AudioClip pauseSong;
	public AudioClip winSound1;
	public AudioClip winSound2;
	public AudioClip loseSound;
	/// <summary>
	/// Lets LevelSelectionMenu open every level.
	/// </summary>
	public bool GodMode;
	public string flurryKey;
	public string analyticsKey;

	/// <summary>
	/// Engine quality level for each game quality (Unity's default levels: 0 Fastest, 5 Fantastic).
	/// </summary>
	public Dictionary<AestharQuality, int> AestharQualityToUnity = new Dictionary<AestharQuality, int>()
	{
		{ AestharQuality.Low, 0 },
		{ AestharQuality.High, 5 }
	};

	public SoundSystem SoundSystem { get; private set; }
	public ScoreManager ScoreManager { get; private set; }
	/// <summary>
	/// Set when leaving a level for the main menu, so it opens level selection at once.
	/// </summary>
	public bool ShouldGoToSelectLevel { get; set; }

	private Settings settings;
	/// <summary>
	/// The levels as the scene set them, taken before the first change; ResetData goes back to them.
	/// </summary>
	private WorldData[] initialWorlds;

	/// <summary>
	/// Setting keeps and saves them; a different quality updates every BaseUpdateOnQuality.
	/// </summary>
	public Settings Settings
	{
		get
		{
			return settings;
		}
		set
		{
			bool qualityChanged = value.quality != settings.quality;
			settings = value;
			Save();
			if (qualityChanged)
			{
				UpdateObjectsOnQuality();
			}
		}
	}

	private string SavePath
	{
		get
		{
			return Application.persistentDataPath + "/savegame.xml";
		}
	}

	protected override void OnAwake()
	{
		settings = DefaultSettings();
		SoundSystem = new SoundSystem();
		ScoreManager = new ScoreManager(new LocalScoreHandler());

		Zenbevan.StatisticsManager.Instance.AddStatistics(new Zenbevan.FlurryStatistics(flurryKey));
		Zenbevan.StatisticsManager.Instance.AddStatistics(new Zenbevan.GoogleAnalytics(analyticsKey));
		Zenbevan.StatisticsManager.Instance.StatisticsEnabled = true;
	}

	/// <summary>
	/// Reads settings and progress back (default settings when there is no file), then applies
	/// the language and the quality level.
	/// </summary>
	public void LoadGame()
	{
		KeepInitialLevels();
		Settings loaded = DefaultSettings();
		if (File.Exists(SavePath))
		{
			XmlSerializer ser = new XmlSerializer(typeof(SaveGame));
			TextReader reader = new StreamReader(SavePath);
			SaveGame saved = (SaveGame)ser.Deserialize(reader);
			reader.Close();
			loaded = saved.settings;
			CopyProgress(saved.worlds, worldData);
		}

		bool qualityChanged = loaded.quality != settings.quality;
		settings = loaded;
		LanguageManager.Singleton.CurrentLanguage = settings.language;
		QualitySettings.SetQualityLevel(AestharQualityToUnity[settings.quality], false);
		if (qualityChanged)
		{
			UpdateObjectsOnQuality();
		}
	}

	/// <summary>
	/// levelNumber is one-based; keeps the best stars as the level's score.
	/// </summary>
	public void SaveStars(int world, int levelNumber, float stars)
	{
		KeepInitialLevels();
		Level level = worldData[world].levels[levelNumber - 1];
		level.played = true;
		level.score = Mathf.Max(level.score, stars);
		Save();
	}

	/// <summary>
	/// levelNumber is one-based, so as an index it is the following level.
	/// </summary>
	public bool CanPlayNextLevel(int levelNumber)
	{
		Level[] levels = worldData[0].levels;
		return levelNumber < levels.Length && !levels[levelNumber].locked;
	}

	/// <summary>
	/// levelIdx is zero-based.
	/// </summary>
	public void UnlockLevel(int world, int levelIdx)
	{
		KeepInitialLevels();
		worldData[world].levels[levelIdx].locked = false;
		Save();
	}

	/// <summary>
	/// Back to a new game: the levels as the scene set them, no save file, no local scores.
	/// Settings in memory are kept.
	/// </summary>
	public void ResetData()
	{
		KeepInitialLevels();
		CopyProgress(initialWorlds, worldData);
		if (File.Exists(SavePath))
		{
			File.Delete(SavePath);
		}
		ScoreManager.Clear();
	}

	public void GoToMainMenu()
	{
		Application.LoadLevel("MainMenu");
	}

	//PRIVATE METHODS

	private static Settings DefaultSettings()
	{
		Settings defaults = new Settings();
		defaults.language = LanguageManager.Languages.English;
		defaults.effects = true;
		defaults.music = true;
		defaults.sensitivity = 0.5f;
		defaults.sizeOfButtons = 1f;
		defaults.mobileControl = MobileControlType.Touch;
		defaults.quality = AestharQuality.Low;
		return defaults;
	}

	private void Save()
	{
		TextWriter writer = new StreamWriter(SavePath);
		XmlSerializer ser = new XmlSerializer(typeof(SaveGame));
		ser.Serialize(writer, new SaveGame() { settings = settings, worlds = worldData });
		writer.Close();
	}

	private void UpdateObjectsOnQuality()
	{
		foreach (BaseUpdateOnQuality obj in FindObjectsOfType<BaseUpdateOnQuality>())
		{
			obj.UpdateData();
		}
	}

	/// <summary>
	/// Copies the scene's levels once, before anything changes them.
	/// </summary>
	private void KeepInitialLevels()
	{
		if (initialWorlds != null || worldData == null)
		{
			return;
		}
		initialWorlds = new WorldData[worldData.Length];
		for (int w = 0; w < worldData.Length; w++)
		{
			initialWorlds[w] = new WorldData();
			initialWorlds[w].levels = new Level[worldData[w].levels.Length];
			for (int l = 0; l < worldData[w].levels.Length; l++)
			{
				Level level = worldData[w].levels[l];
				initialWorlds[w].levels[l] = new Level() { locked = level.locked, played = level.played, score = level.score };
			}
		}
	}

	/// <summary>
	/// Copies locked, played and score level by level, as far as both sides have levels.
	/// </summary>
	private static void CopyProgress(WorldData[] from, WorldData[] to)
	{
		if (from == null || to == null)
		{
			return;
		}
		for (int w = 0; w < from.Length && w < to.Length; w++)
		{
			for (int l = 0; l < from[w].levels.Length && l < to[w].levels.Length; l++)
			{
				to[w].levels[l].locked = from[w].levels[l].locked;
				to[w].levels[l].played = from[w].levels[l].played;
				to[w].levels[l].score = from[w].levels[l].score;
			}
		}
	}
}
