/*
 * Drives the game's menus and progress components through the test host and checks what the player
 * would see. Helpers build each scene piece inactive and wire every field before activating it, so
 * the component's Unity activation callbacks find a complete layout. The areas covered are level
 * selection (stars, colours, locks, crystal totals, unlocking and loading), high score paging, the
 * XML score store, label translation, credits and tutorial screens. Tests that need a persisted
 * state call Host.Reset and build a fresh GameManager to show that the state survived on disk
 * rather than in memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Progress through the game: level selection, high scores, local scores, languages, credits and
/// the tutorial.
/// </summary>
public class ProgressTests : GameTest
{
	/// <summary>
	/// Expected multi-line label text is built with the platform newline, one name or score per
	/// line, each line ending in it.
	/// </summary>
	static readonly string NL = Environment.NewLine;

	/// <summary>
	/// Puts all the given levels into a single world, index 0. The object starts inactive so
	/// worldData is set before SetActive(true) runs the component's activation callbacks.
	/// </summary>
	static GameManager Manager(params Level[] levels)
	{
		GameObject go = Inactive("GameManager");
		GameManager manager = go.AddComponent<GameManager>();
		manager.worldData = new WorldData[] { new WorldData() { levels = levels } };
		go.SetActive(true);
		return manager;
	}

	/// <summary>
	/// Marks the level as played, with the star count kept in score. The selection treats 3 as all
	/// stars (red) and 1 as a plain record (blue).
	/// </summary>
	static Level Played(string name, float stars)
	{
		return new Level() { name = name, played = true, score = stars };
	}

	/// <summary>
	/// A locked level whose price is compared with the crystals earned across the shown levels.
	/// </summary>
	static Level Locked(string name, int price)
	{
		return new Level() { name = name, locked = true, yellowCristalsToOpen = price };
	}

	/// <summary>The level selection, opened, with a button per level as the scene lays them out.</summary>
	static LevelSelectionMenu Selection(int[] levelsEnabled, params Level[] levels)
	{
		// Built first so the menu reads these levels from GameManager when it is activated at the
		// end.
		Manager(levels);
		GameObject go = Inactive("LevelSelection");
		go.AddComponent<AudioSource>();
		LevelSelectionMenu menu = go.AddComponent<LevelSelectionMenu>();
		menu.levelsEnabled = levelsEnabled;
		menu.levels = LevelScene.Node("Levels", go.transform, Vector3.zero).transform;
		// Every button gets the padlock as child 0 and Stars1..Stars3 as children 1..3.
		// Child(button, n) in the tests depends on this order.
		foreach (Level level in levels)
		{
			UIButton button = LevelScene.Widget<UIButton>(level.name, menu.levels);
			// Disabled here so a test can see the menu enable the pulse on the next level only.
			button.gameObject.AddComponent<TweenScale>().enabled = false;
			GameObject padlock = LevelScene.Node("Lock", button.transform, Vector3.zero);
			padlock.AddComponent<LevelLock>().textToChange = LevelScene.Widget<UILabel>("Price", padlock.transform);
			padlock.AddComponent<Animator>();
			// Left off so the unlock fade can be detected when it is switched on.
			padlock.AddComponent<TweenAlpha>().enabled = false;
			for (int star = 1; star <= 3; star++)
			{
				LevelScene.Widget<UISprite>("Stars" + star, button.transform).gameObject.SetActive(false);
			}
		}
		// Each state gets a distinct colour, so an assertion on defaultColor shows which state the
		// menu chose.
		menu.normalLevelColor = Color.white;
		menu.normalLevelWithRecordColor = Color.blue;
		menu.allStarsLevelColor = Color.red;
		menu.nextLevelColor = Color.green;
		menu.manaColor = Color.yellow;
		menu.nextSpriteName = "next";
		menu.manasCount = LevelScene.Widget<UILabel>("Crystals", go.transform);
		menu.loadingScreen = LevelScene.Node("Loading", go.transform, Vector3.zero);
		menu.loadingScreen.SetActive(false);
		menu.darkenPanel = LevelScene.Widget<UIPanel>("Darken", go.transform);
		menu.darkenPanel.gameObject.AddComponent<ManasNeededMenu>().text = LevelScene.Widget<UILabel>("Text", menu.darkenPanel.transform);
		// Kept hidden until an unaffordable level is picked.
		menu.darkenPanel.gameObject.SetActive(false);
		menu.unlockSound = LevelScene.Clip("unlock");
		// Activated last, after every reference the menu reads has been assigned.
		go.SetActive(true);
		return menu;
	}

	/// <summary>
	/// Buttons sit under menu.levels in level order, so index n is the nth level's button.
	/// </summary>
	static UIButton Button(LevelSelectionMenu menu, int level)
	{
		return menu.levels.GetChild(level).GetComponent<UIButton>();
	}

	static GameObject Child(UIButton button, int index)
	{
		return button.transform.GetChild(index).gameObject;
	}

	[Fact]
	public void LevelSelectionShowsReachedLevelsStarsNextLevelAndCrystalTotal()
	{
		LevelSelectionMenu menu = Selection(new int[0], Played("Level1", 3), Played("Level2", 1), new Level() { name = "Level3" }, Locked("Level4", 1));

		UIButton all = Button(menu, 0), one = Button(menu, 1), next = Button(menu, 2);
		// The three-star level: padlock hidden, third star shown in the crystal colour, button
		// red.
		Assert.False(Child(all, 0).activeSelf);
		Assert.True(Child(all, 3).activeSelf);
		Assert.Equal(Color.yellow, Child(all, 3).GetComponent<UISprite>().color);
		Assert.Equal(Color.red, all.defaultColor);
		Assert.True(Child(one, 1).activeSelf);
		Assert.False(Child(one, 3).activeSelf);
		Assert.Equal(Color.blue, one.defaultColor);
		// Level3 is unplayed and follows a played level, so it gets the green colour, the "next"
		// sprite and the pulse.
		Assert.Equal(Color.green, next.defaultColor);
		Assert.Equal("next", next.normalSprite);
		Assert.True(next.GetComponent<TweenScale>().enabled);
		// Level4 comes after the next level, so it stays hidden even though it is locked.
		Assert.False(Button(menu, 3).gameObject.activeSelf);
		// Crystals are the stars summed over the shown levels and printed with two digits: 3 + 1 =
		// 4 gives "04".
		Assert.Equal("04", menu.manasCount.text);
		AssertNoErrors();
	}

	[Theory]
	[InlineData(3, false)]
	[InlineData(2, true)]
	public void LockedLevelShowsItsPriceAndMovesOnlyWhenAffordable(int price, bool animated)
	{
		LevelSelectionMenu menu = Selection(new int[0], Played("Level1", 2), Locked("Level2", price));

		GameObject padlock = Child(Button(menu, 1), 0);
		Assert.True(padlock.activeSelf);
		Assert.Equal(price.ToString(), padlock.GetComponentInChildren<UILabel>().text);
		// The crystals come only from Level1 (2). A price of 3 leaves the padlock still, and a
		// price of 2 animates it to show the level can be bought.
		Assert.Equal(animated, padlock.GetComponent<Animator>().enabled);
	}

	[Fact]
	public void CrystalTotalSumsTheEnabledLevels()
	{
		// levelsEnabled limits which levels are shown and counted. Index 0 is left out, so only
		// Level2's single star counts, giving "01". That is below Level3's price of 2, so its
		// padlock stays still.
		LevelSelectionMenu menu = Selection(new int[] { 1, 2 }, Played("Level1", 3), Played("Level2", 1), Locked("Level3", 2));

		Assert.False(Button(menu, 0).gameObject.activeSelf);
		Assert.Equal("01", menu.manasCount.text);
		Assert.False(Child(Button(menu, 2), 0).GetComponent<Animator>().enabled);
	}

	[Fact]
	public void PlayLevelLoadsAPlayableLevelBehindTheLoadingScreen()
	{
		// Registers the scene so the host can load it by name.
		Host.Scenes["Level2"] = () => { };
		LevelSelectionMenu menu = Selection(new int[0], Played("Level1", 1), new Level() { name = "Level2" });

		menu.PlayLevel(Button(menu, 1));

		// The loading screen shows at once, but the scene only changes a couple of frames later,
		// after the StartLevel statistics event has been logged.
		Assert.True(menu.loadingScreen.activeSelf);
		Assert.Equal("", Application.loadedLevelName);
		Assert.Contains(Host.Logs, l => l.Contains("StartLevel") && l.Contains("Level=Level2"));
		Frames(2);
		Assert.Equal("Level2", Application.loadedLevelName);
	}

	[Fact]
	public void PlayLevelUnlocksAnAffordableLevelAndSavesIt()
	{
		// Two crystals earned against a price of 2, so the level can be bought.
		LevelSelectionMenu menu = Selection(new int[0], Played("Level1", 2), Locked("Level2", 2));
		UIButton button = Button(menu, 1);

		menu.PlayLevel(button);

		Assert.False(GameManager.Instance.worldData[0].levels[1].locked);
		TweenAlpha fade = Child(button, 0).GetComponent<TweenAlpha>();
		// Buying fades the padlock to alpha 0 and stops its animator. The button becomes the new
		// next level and plays the unlock sound, but no scene is loaded.
		Assert.True(fade.enabled);
		Assert.Equal(0f, fade.to);
		Assert.False(Child(button, 0).GetComponent<Animator>().enabled);
		Assert.Equal(Color.green, button.defaultColor);
		Assert.Equal(menu.unlockSound, menu.audio.lastOneShot);
		Assert.Equal("", Application.loadedLevelName);

		// Clears every object, then rebuilds the world with the level locked again. Only the save
		// written on unlock can make LoadGame clear the lock.
		Host.Reset();
		GameManager restarted = Manager(Played("Level1", 2), Locked("Level2", 2));
		restarted.LoadGame();
		Assert.False(restarted.worldData[0].levels[1].locked);
	}

	[Fact]
	public void PlayLevelOnAnUnaffordableLockShowsCrystalsNeededAndPausesUntilDismissed()
	{
		LevelSelectionMenu menu = Selection(new int[0], Played("Level1", 1), Locked("Level2", 5));

		// 1 crystal against a price of 5.
		menu.PlayLevel(Button(menu, 1));

		Assert.True(menu.darkenPanel.gameObject.activeSelf);
		Assert.Equal("You need 5 yellow crystals to open this level", menu.darkenPanel.GetComponent<ManasNeededMenu>().text.text);
		// The "crystals needed" panel pauses the game with timeScale 0. DismissDarken hides the
		// panel and sets timeScale back to 1, and the level stays locked throughout.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GameManager.Instance.worldData[0].levels[1].locked);
		menu.DismissDarken();
		Assert.False(menu.darkenPanel.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void BackReturnsToTheMainMenuAndReopeningShowsNewlyReachedLevels()
	{
		LevelSelectionMenu menu = Selection(new int[0], new Level() { name = "Level1" }, new Level() { name = "Level2" });
		GameObject go = Inactive("MainMenu");
		go.AddComponent<AudioSource>();
		MainMenu main = go.AddComponent<MainMenu>();
		main.levelSelection = menu;
		menu.mainMenu = main;
		// Level2 is hidden because Level1 has not been played.
		Assert.False(Button(menu, 1).gameObject.activeSelf);

		menu.OnBack();
		// OnBack hides the selection and activates the main menu object, which was created
		// inactive.
		Assert.False(menu.gameObject.activeSelf);
		Assert.True(go.activeSelf);

		// Marking Level1 played while the selection is closed shows that reopening through
		// MainMenu.Play rebuilds the buttons from the current data.
		GameManager.Instance.worldData[0].levels[0].played = true;
		main.Play();
		Assert.True(menu.gameObject.activeSelf);
		Assert.True(Button(menu, 1).gameObject.activeSelf);
	}

	static HighScoreMenu HighScores()
	{
		// The middle level is a tutorial, which the paging has to skip. Scores are added to level
		// indexes 0 and 2 only.
		Manager(new Level() { name = "Level1" }, new Level() { name = "Tutorial", tutorial = true }, new Level() { name = "Level3" });
		GameObject go = Inactive("HighScores");
		HighScoreMenu menu = go.AddComponent<HighScoreMenu>();
		menu.namesText = LevelScene.Widget<UILabel>("Names", go.transform);
		menu.scoresText = LevelScene.Widget<UILabel>("Scores", go.transform);
		menu.levelNameText = LevelScene.Widget<UILabel>("Level", go.transform);
		GameManager.Instance.ScoreManager.AddSocre(new PointsScore() { name = "Alice", points = 100 }, 0);
		GameManager.Instance.ScoreManager.AddSocre(new PointsScore() { name = "Bob", points = 200 }, 0);
		GameManager.Instance.ScoreManager.AddSocre(new PointsScore() { name = "Carol", points = 300 }, 2);
		go.SetActive(true);
		return menu;
	}

	[Fact]
	public void HighScoresShowTheFirstLevelsTableAndTheGlobalBoards()
	{
		// Managers are needed so ShowGlobalHighscores reaches the dummy leaderboard
		// implementation.
		LevelScene.BuildManagers();
		HighScoreMenu menu = HighScores();

		Assert.Equal("Level1", menu.levelNameText.text);
		// The first level's table lists names and scores highest first, each followed by a
		// newline.
		Assert.Equal("Bob" + NL + "Alice" + NL, menu.namesText.text);
		Assert.Equal("200" + NL + "100" + NL, menu.scoresText.text);
		menu.ShowGlobalHighscores();
		Assert.Contains("[LeaderboardsDummy] ShowLeaderboards", Host.Logs);
	}

	[Fact]
	public void HighScorePagingWrapsAndSkipsTutorials()
	{
		HighScoreMenu menu = HighScores();

		// From Level1, Next skips the tutorial to Level3, and Next from the last level wraps to
		// Level1. Prior wraps the other way.
		menu.NextLevel();
		Assert.Equal("Level3", menu.levelNameText.text);
		Assert.Equal("Carol" + NL, menu.namesText.text);
		menu.NextLevel();
		Assert.Equal("Level1", menu.levelNameText.text);
		menu.PriorLevel();
		Assert.Equal("Level3", menu.levelNameText.text);
		menu.PriorLevel();
		Assert.Equal("Level1", menu.levelNameText.text);
	}

	[Fact]
	public void ReopenedHighScoresPageFromTheFirstLevel()
	{
		HighScoreMenu menu = HighScores();
		menu.NextLevel();

		// Closing and reopening starts again from Level1 even though the menu was last on Level3.
		menu.GoBack();
		menu.gameObject.SetActive(true);
		Assert.Equal("Level1", menu.levelNameText.text);
		menu.NextLevel();
		Assert.Equal("Level3", menu.levelNameText.text);
	}

	static string[] Names(ScoreManager scores, int level)
	{
		// Formats each entry as "name points". The cast assumes only PointsScore entries were
		// added.
		return scores.GetHighscores(level).Select(s => s.name + " " + ((PointsScore)s).points).ToArray();
	}

	[Fact]
	public void ScoresAreKeptPerLevelHighestFirstInScoresXml()
	{
		ScoreManager scores = new ScoreManager(new LocalScoreHandler());
		scores.AddSocre(new PointsScore() { name = "Alice", points = 100 }, 1);
		scores.AddSocre(new PointsScore() { name = "Bob", points = 200 }, 1);
		scores.AddSocre(new PointsScore() { name = "Carol", points = 50 }, 2);
		// The first AddSocre already writes scores.xml under persistentDataPath.
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "scores.xml")));

		// A new manager reads the file back. Dave's 150 is then placed between Bob's 200 and
		// Alice's 100, and a level with no entries gives an empty list.
		ScoreManager read = new ScoreManager(new LocalScoreHandler());
		read.AddSocre(new PointsScore() { name = "Dave", points = 150 }, 1);
		Assert.Equal(new[] { "Bob 200", "Dave 150", "Alice 100" }, Names(read, 1));
		Assert.Equal(new[] { "Carol 50" }, Names(read, 2));
		Assert.Empty(read.GetHighscores(3));
	}

	[Fact]
	public void ClearedScoresAreGoneFromMemoryAndDisk()
	{
		ScoreManager scores = new ScoreManager(new LocalScoreHandler());
		scores.AddSocre(new PointsScore() { name = "Alice", points = 100 }, 1);

		// Clear empties the in-memory tables and deletes the file, so a later manager starts with
		// nothing.
		scores.Clear();

		Assert.Empty(scores.GetHighscores(1));
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "scores.xml")));
		Assert.Empty(new ScoreManager(new LocalScoreHandler()).GetHighscores(1));
	}

	[Fact]
	public void TestManagerLogsLevelOneHighestFirst()
	{
		new GameObject("TestManager").AddComponent<TestManager>();

		// One frame lets the component run its startup, which logs level 1's scores highest first.
		// Only those log lines are compared.
		Frames(1);

		Assert.Equal(new[] { "Bob has 200 points in level 1", "Alice has 100 points in level 1" }, Host.Logs.Where(l => l.Contains(" points in level ")));
	}

	[Fact]
	public void LabelsLoadTheLanguageFileAndFollowALanguageChange()
	{
		GameObject go = Inactive("Title");
		UILabel label = go.AddComponent<UILabel>();
		go.AddComponent<NGUILabelTranslate>().textId = "LOW";
		go.SetActive(true);
		// The label gets its text a frame after activation, from the default English language
		// file.
		Frames(1);
		Assert.Equal("Low", label.text);
		List<LanguageManager.Languages> heard = new List<LanguageManager.Languages>();
		LanguageManager.Singleton.OnLanguageChanges += heard.Add;

		// Setting the language raises OnLanguageChanges once and re-translates the live label
		// straight away, with no frames in between.
		LanguageManager.Singleton.CurrentLanguage = LanguageManager.Languages.Spanish;

		Assert.Equal(new[] { LanguageManager.Languages.Spanish }, heard);
		Assert.Equal("Baja", label.text);
		Assert.Equal("Pequeños", LanguageManager.Singleton.GetText("BUTTONS_SMALL"));
	}

	[Fact]
	public void MissingTextIdGivesTheIdWithAWarning()
	{
		// An unknown id is returned unchanged, and a warning naming the key is logged.
		Assert.Equal("NO_SUCH_TEXT", LanguageManager.Singleton.GetText("NO_SUCH_TEXT"));
		Assert.Contains("Warning: Key: NO_SUCH_TEXT not found", Host.Logs);
	}

	[Fact]
	public void TextMeshesTranslateOnEnableAndOnUpdate()
	{
		GameObject mesh = Inactive("Mesh");
		TextMesh text = mesh.AddComponent<TextMesh>();
		mesh.AddComponent<TextMeshTranslate>().textId = "HIGH";
		GameObject pro = Inactive("Pro");
		// The TextMeshPro sits on a child, and the translate component on the parent still sets
		// its text.
		TextMeshPro proText = LevelScene.Widget<TextMeshPro>("Text", pro.transform);
		TextMeshProTranslate proTranslate = pro.AddComponent<TextMeshProTranslate>();
		proTranslate.textId = "HIGH";
		mesh.SetActive(true);
		pro.SetActive(true);
		Frames(1);
		Assert.Equal("High", text.text);
		Assert.Equal("High", proText.text);

		LanguageManager.Singleton.CurrentLanguage = LanguageManager.Languages.Spanish;
		// The plain TextMesh re-translates when it is enabled again, while the TextMeshPro one
		// needs an explicit UpdateData call.
		mesh.SetActive(false);
		mesh.SetActive(true);
		proTranslate.UpdateData();

		Assert.Equal("Alta", text.text);
		Assert.Equal("Alta", proText.text);
	}

	/// <summary>
	/// The two input forms the credits and tutorial accept: a touch beginning at the origin, or a
	/// Space press.
	/// </summary>
	static void KeyOrTouch(bool touch)
	{
		if (touch)
		{
			Touch(0, Vector2.zero, TouchPhase.Began);
		}
		else
		{
			Press(KeyCode.Space);
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void CreditsReturnToTheMainMenuOnKeyOrTouchOnlyAfterTheyEnd(bool touch)
	{
		Host.Scenes["MainMenu"] = () => { };
		GameObject go = Inactive("Credits");
		CreditsAtTheEnd credits = go.AddComponent<CreditsAtTheEnd>();
		credits.thanksPanel = Inactive("Thanks");
		credits.mainMenuLevel = "MainMenu";
		go.SetActive(true);
		// Input before EndCredits does not load anything.
		KeyOrTouch(touch);
		Assert.Equal("", Application.loadedLevelName);

		credits.EndCredits();
		// Once the credits end, the thanks panel shows and the same input loads the main menu
		// scene.
		Assert.True(credits.thanksPanel.activeSelf);
		KeyOrTouch(touch);

		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	/// <summary>A tutorial with two screens and a trigger for one of them; returns the walker.</summary>
	static CharacterController Tutorial(int screen, out TutorialManager manager)
	{
		// Built inactive so the screens, end screen and roots are set before activation.
		GameObject go = Inactive("Tutorial");
		manager = go.AddComponent<TutorialManager>();
		manager.tutorials = new GameObject[] { new GameObject("Screen0"), new GameObject("Screen1") };
		manager.endScreen = new GameObject("End");
		manager.UIParent = new GameObject("UI").transform;
		manager.TutorialRoot = new GameObject("TutorialRoot").transform;
		go.SetActive(true);
		// The trigger stays at the origin. The walker starts 5 units to its left, so a move of +5
		// carries it into the trigger.
		GameObject trigger = new GameObject("Trigger");
		trigger.AddComponent<BoxCollider>().isTrigger = true;
		// A screen of -1 is used for the end screen in the end-screen test.
		trigger.AddComponent<ShowScreen>().screen = screen;
		CharacterController walker = LevelScene.Node("Walker", null, new Vector3(-5f, 0f, 0f)).AddComponent<CharacterController>();
		// One frame so the manager's startup runs, which puts TutorialRoot under UIParent.
		Frames(1);
		return walker;
	}

	[Fact]
	public void TutorialTriggerShowsItsScreenOncePausedUntilAKey()
	{
		// A key held as the screen shows does not hide it; a new press does.
		Input.SetKey(KeyCode.RightArrow, true);
		LoadLevel();
		TutorialManager manager;
		CharacterController walker = Tutorial(1, out manager);
		Assert.Equal(manager.UIParent, manager.TutorialRoot.parent);
		Assert.False(manager.endScreen.activeSelf);

		walker.Move(new Vector3(5f, 0f, 0f));
		// Frames after entering the trigger let the screen show. Only screen 1 is shown, and the
		// game is paused with timeScale 0.
		Frames(3);
		Assert.True(manager.tutorials[1].activeSelf);
		Assert.False(manager.tutorials[0].activeSelf);
		Assert.Equal(0f, Time.timeScale);
		// The held arrow is released before Space, so the hide comes from a fresh press.
		Input.SetKey(KeyCode.RightArrow, false);
		Press(KeyCode.Space);
		Assert.False(manager.tutorials[1].activeSelf);
		Assert.Equal(1f, Time.timeScale);

		// Leaving and re-entering the trigger does not show the screen again or pause the game.
		walker.Move(new Vector3(-5f, 0f, 0f));
		walker.Move(new Vector3(5f, 0f, 0f));
		Assert.False(manager.tutorials[1].activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TutorialEndScreenLoadsTheMainMenuOnKeyOrTouch(bool touch)
	{
		Host.Scenes["MainMenu"] = () => { };
		TutorialManager manager;
		CharacterController walker = Tutorial(-1, out manager);

		walker.Move(new Vector3(5f, 0f, 0f));
		Frames(3);
		// Screen -1 shows the end screen, and no scene is loaded until the key or touch.
		Assert.True(manager.endScreen.activeSelf);
		Assert.Equal("", Application.loadedLevelName);
		KeyOrTouch(touch);

		Assert.Equal("MainMenu", Application.loadedLevelName);
	}
}
