/*
 * Exercises the options menu, ads, leaderboards, statistics and controls, mostly through the log
 * lines the dummy and Android-bridge implementations write to Host.Logs. Platform-dependent tests
 * set Application.platform before LevelScene.BuildManagers so the managers choose the matching
 * implementation. Changes to settings are made persistent by closing the menu or choosing a
 * control, and are checked by Reloaded, which resets the host and loads the save into a new game.
 * Many tests record Host.Logs.Count first so only the lines written afterwards are compared.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Zenbevan;

/// <summary>Options (job 10), ads (15), leaderboards (16), statistics (17) and controls (24).</summary>
public class ServicesTests : GameTest
{
	/// <summary>
	/// Log prefixes for calls forwarded through the Android Java bridge. The method call text is
	/// appended after each one.
	/// </summary>
	const string Admob = "[Android] com.belledor.zenbevan.UnityAdmob.AdmobImpl.GetInstance().";
	const string Board = "[Android] com.belledor.zenbevan.UnityLeaderboard.LeaderboardImpl.GetInstance().";
	/// <summary>
	/// The touch point that lands on the box AdButton places straight in front of its camera.
	/// </summary>
	static readonly Vector2 Center = new Vector2(512f, 384f);

	static OptionsMenu Options(bool fromMainMenu = true, GameObject loading = null)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(LevelScene.BuildOptionsPrefab());
		OptionsMenu menu = go.GetComponent<OptionsMenu>();
		// Passing false for fromMainMenu makes the menu show its exit button, and loading is the
		// screen ExitGame activates.
		menu.Configure(fromMainMenu, loading);
		return menu;
	}

	/// <summary>A new game (all objects gone) reading the saved settings back.</summary>
	static Settings Reloaded()
	{
		Host.Reset();
		// Host.Reset drops every object, so LoadGame can only get these values from what was
		// saved.
		GameManager.Instance.LoadGame();
		return GameManager.Instance.Settings;
	}

	[Fact]
	public void LanguageNextAndPriorWrapAndRetranslateLabelsAtOnce()
	{
		UILabel title = LevelScene.Widget<UILabel>("Title", null);
		title.gameObject.AddComponent<NGUILabelTranslate>().textId = "HIGH";
		OptionsMenu options = Options();
		Frames(1);
		UILabel size = options.buttonSize.GetComponent<ButtonsSize>().label;
		string[] Texts() => new[] { title.text, options.qualityLabel.text, size.text };
		// The labels start in English: the title outside the menu, the quality label and the
		// button size label.
		Assert.Equal(new[] { "High", "Low", "Normal" }, Texts());
		// With two languages, Next and Prior each wrap after one step. Every step re-translates
		// all three labels at once and swaps the visible flag.
		options.SelectNextLanguage();
		Assert.Equal(new[] { "Alta", "Baja", "Normales" }, Texts());
		Assert.True(options.flags[1].activeSelf && !options.flags[0].activeSelf);
		options.SelectNextLanguage();
		Assert.Equal(new[] { "High", "Low", "Normal" }, Texts());
		options.SelectPriorLanguage();
		Assert.Equal("Baja", options.qualityLabel.text);
		options.SelectPriorLanguage();
		Assert.Equal(LanguageManager.Languages.English, LanguageManager.Singleton.CurrentLanguage);
	}

	[Theory]
	[InlineData(0.5f, "Small")]
	[InlineData(1f, "Normal")]
	[InlineData(1.5f, "Big")]
	public void ButtonsSizeNamesTheSize(float value, string text)
	{
		ButtonsSize size = LevelScene.Widget<ButtonsSize>("Size", null);
		size.label = size.gameObject.AddComponent<UILabel>();
		size.sizeValue = value;
		size.UpdateSize();
		// Each size value maps to a name: 0.5 gives Small, 1 gives Normal, 1.5 gives Big.
		Assert.Equal(text, size.label.text);
	}

	[Fact]
	public void ControlNextAndPriorWrapShowingSensitivityForTouchAndSizeForButtons()
	{
		OptionsMenu options = Options();
		bool[] Shown() => new[] { options.controls[0].activeSelf, options.controls[1].activeSelf,
			options.sliderSensitivity.activeSelf, options.sensitivityLabel.activeSelf, options.buttonSize.activeSelf };
		// Touch shows its icon plus the sensitivity slider and label. Buttons shows its icon plus
		// the size control. Both directions wrap between the two types.
		bool[] touch = { true, false, true, true, false };
		bool[] buttons = { false, true, false, false, true };
		Assert.Equal(touch, Shown());
		options.SelectNextControl();
		Assert.Equal(buttons, Shown());
		options.SelectNextControl();
		Assert.Equal(touch, Shown());
		options.SelectPriorControl();
		Assert.Equal(buttons, Shown());
		options.SelectPriorControl();
		Assert.Equal(touch, Shown());
	}

	[Fact]
	public void QualityNextAndPriorWrapApplyingTheLevelAndLabel()
	{
		OptionsMenu options = Options();
		Dictionary<AestharQuality, int> unity = GameManager.Instance.AestharQualityToUnity;
		// Pairs the applied Unity quality level with the label, so both the engine setting and the
		// text are checked.
		string Shown() => QualitySettings.GetQualityLevel() + " " + options.qualityLabel.text;
		string low = unity[AestharQuality.Low] + " Low";
		string high = unity[AestharQuality.High] + " High";
		// Starting at Low, Next gives High and wraps to Low, and Prior does the same in reverse.
		options.SelectNextQuality();
		Assert.Equal(high, Shown());
		options.SelectNextQuality();
		Assert.Equal(low, Shown());
		options.SelectPriorQuality();
		Assert.Equal(high, Shown());
		options.SelectPriorQuality();
		Assert.Equal(low, Shown());
	}

	[Fact]
	public void MusicToggleOffPausesAndOnResumesTheLastMusic()
	{
		AudioSource music = LevelScene.Widget<AudioSource>("Music", null);
		// The music is started through the sound system so the options toggle acts on this source.
		GameManager.Instance.SoundSystem.PlayMusic(music, LevelScene.Clip("song"), 12f, 1f, true);
		OptionsMenu options = Options();
		options.musicToggle.value = false;
		options.OnToggleMusic();
		Assert.False(music.isPlaying);
		// Turning music off pauses rather than stops, so the playback position of 12 is kept for
		// the resume.
		Assert.Equal(12f, music.time);
		options.musicToggle.value = true;
		options.OnToggleMusic();
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void GoBackSavesTheEditedSettingsAndReportsTheClose()
	{
		OptionsMenu options = Options();
		BaseMenu closed = null;
		options.OnMenuIsClosed += m => closed = m;
		options.effectsToggle.value = false;
		options.musicToggle.value = false;
		options.sliderSensitivity.GetComponent<UIScrollBar>().value = 0.25f;
		options.buttonSize.GetComponent<ButtonsSize>().sizeValue = 1.5f;
		options.SelectNextLanguage();
		options.SelectNextControl();
		options.SelectNextQuality();
		// The edits have not reached GameManager's settings yet. GoBack is what applies and saves
		// them.
		Assert.Equal(MobileControlType.Touch, GameManager.Instance.Settings.mobileControl);
		options.GoBack();
		// GoBack raises OnMenuIsClosed with the menu itself and then hides it.
		Assert.Same(options, closed);
		Assert.False(options.gameObject.activeSelf);
		Settings expected = new Settings { language = LanguageManager.Languages.Spanish, effects = false, music = false,
			sensitivity = 0.25f, sizeOfButtons = 1.5f, mobileControl = MobileControlType.Buttons, quality = AestharQuality.High };
		// Every edited field has to come back from the save, compared with Assert.Equal.
		Assert.Equal(expected, Reloaded());
	}

	[Fact]
	public void ResetDataRelocksLevelsAndDeletesTheSaveAndScores()
	{
		LevelScene.BuildManagers();
		GameManager game = GameManager.Instance;
		// Unlocking writes savegame.xml and adding a score writes scores.xml, so both files exist
		// before the reset.
		game.UnlockLevel(0, 1);
		game.ScoreManager.AddSocre(new PointsScore { name = "Ann", points = 10 }, 0);
		string save = Application.persistentDataPath + "/savegame.xml";
		string scores = Application.persistentDataPath + "/scores.xml";
		Assert.True(File.Exists(save) && File.Exists(scores));
		// ResetData relocks level 1, deletes both files and empties the in-memory score table.
		Options().ResetData();
		Assert.True(game.worldData[0].levels[1].locked);
		Assert.False(File.Exists(save) || File.Exists(scores));
		Assert.Empty(game.ScoreManager.GetHighscores(0));
	}

	[Fact]
	public void ExitGameFromPauseShowsLoadingThenLoadsMainMenu()
	{
		Host.Scenes["MainMenu"] = () => { };
		// Opened from the main menu, the exit button is hidden. Opened from pause it is shown.
		Assert.False(Options().exitButton.gameObject.activeSelf);
		GameObject loading = Inactive("Loading");
		OptionsMenu options = Options(false, loading);
		Assert.True(options.exitButton.gameObject.activeSelf);
		options.ExitGame();
		Assert.True(loading.activeSelf);
		// ExitGame shows the loading screen at once. The scene change follows within one second of
		// run time.
		Assert.True(RunUntil(() => Application.loadedLevelName == "MainMenu", 1f));
	}

	[Theory]
	[InlineData(false, "[AdmobBase] Configure: ads-unit", "[AdmobBase] ShowInterstitial: ", "[AdmobBase] PreloadInterstitial: ", 1)]
	[InlineData(true, Admob + "Configure(ads-unit)", Admob + "ShowInterstitial()", Admob + "PreloadInterstitial()", 0)]
	public void AdsShowAndPreloadThroughThePlatformImplementation(bool android, string configure, string show, string preload, int closesAtOnce)
	{
		// Must be set before the managers are built so the Android implementation is picked.
		if (android)
		{
			Application.platform = RuntimePlatform.Android;
		}
		LevelScene.BuildManagers();
		AdsManager ads = AdsManager.Instance;
		int closes = 0;
		// Off Android the dummy closes the interstitial straight away, so one close is counted. On
		// Android the close waits for the listener callback.
		ads.OnInterstitialClosed += () => closes++;
		ads.ShowInterstitial();
		Assert.Equal(closesAtOnce, closes);
		ads.PreloadInterstitial();
		// In either case the calls appear in order: configure with the ad unit, show, preload. No
		// line comes from the other implementation.
		Assert.Equal(new[] { configure, show, preload }, Host.Logs.Where(l => l == configure || l == show || l == preload));
		Assert.DoesNotContain(Host.Logs, l => l.StartsWith(android ? "[AdmobBase]" : "[Android]"));
		// The listener's callback raises the close event once more.
		ads.GetComponent<AdmobListener>().OnInterstitialClosed(string.Empty);
		Assert.Equal(closesAtOnce + 1, closes);
	}

	[Fact]
	public void AdClosedAfterDeathRestoresTheLevelTimeScaleAndPreloads()
	{
		LevelManager manager = LoadLevel();
		// Marks the log length so only ad lines written after the death are checked.
		int mark = Host.Logs.Count;
		manager.PlayerDeath();
		Assert.Equal(new[] { "[AdmobBase] ShowInterstitial: ", "[AdmobBase] PreloadInterstitial: " },
			Host.Logs.Skip(mark).Where(l => l.StartsWith("[AdmobBase]")));
		// The pause is forced so the close callback can be seen restoring the level's time scale
		// of 1.
		Time.timeScale = 0f;
		AdsManager.Instance.GetComponent<AdmobListener>().OnInterstitialClosed(string.Empty);
		Assert.Equal(1f, Time.timeScale);
	}

	/// <summary>A box in front of its parent's camera, at the screen's centre.</summary>
	static T AdButton<T>() where T : Component
	{
		// The camera sits at z -10 and the button at local z 10 under it, so the box is at the
		// world origin, 10 units in front of the camera.
		GameObject screen = LevelScene.Node("Ad", null, new Vector3(0f, 0f, -10f));
		screen.AddComponent<Camera>();
		GameObject button = LevelScene.Node("Button", screen.transform, new Vector3(0f, 0f, 10f));
		button.AddComponent<BoxCollider>();
		return button.AddComponent<T>();
	}

	[Theory]
	[InlineData(RuntimePlatform.Android, "market://pro")]
	[InlineData(RuntimePlatform.IPhonePlayer, "itms://pro")]
	[InlineData(RuntimePlatform.WP8Player, "zune://pro")]
	public void InterstitialTouchedAfterTheDelayOpensThePlatformsLinkHidesAndCloses(RuntimePlatform platform, string link)
	{
		int closes = 0;
		AdsManager.Instance.OnInterstitialClosed += () => closes++;
		Interstitial ad = AdButton<Interstitial>();
		ad.androidLink = "market://pro";
		ad.iosLink = "itms://pro";
		ad.wpLink = "zune://pro";
		Application.platform = platform;
		// A touch before minTimeUntilTouchsAreAllowed has passed opens nothing.
		Touch(0, Center, TouchPhase.Began);
		Assert.Null(Application.lastOpenedURL);
		Run(ad.minTimeUntilTouchsAreAllowed);
		Touch(0, Center, TouchPhase.Began);
		// After the delay, a touch opens the link for the current platform, hides the whole ad
		// (the camera's object) and raises the close event once.
		Assert.Equal(link, Application.lastOpenedURL);
		Assert.False(ad.transform.parent.gameObject.activeSelf);
		Assert.Equal(1, closes);
	}

	[Fact]
	public void InterstitialCloseButtonHidesTheAdAndClosesThroughTheListener()
	{
		int closes = 0;
		AdsManager.Instance.OnInterstitialClosed += () => closes++;
		InterstitialCloseButton close = AdButton<InterstitialCloseButton>();
		// A touch at the screen corner misses the box and leaves the ad showing. A touch at the
		// centre closes it.
		Touch(0, Vector2.zero, TouchPhase.Began);
		Assert.True(close.transform.parent.gameObject.activeSelf);
		Touch(0, Center, TouchPhase.Began);
		Assert.False(close.transform.parent.gameObject.activeSelf);
		Assert.Equal(1, closes);
	}

	[Theory]
	[InlineData(false, "[LeaderboardsDummy]", "[LeaderboardsDummy] Configure with key leaderboards-key",
		"[LeaderboardsDummy] SendHighscore to board-level-2 with score 1234", "[LeaderboardsDummy] UnlockAchievement first-win", "[LeaderboardsDummy] ShowLeaderboards")]
	[InlineData(true, Board, Board + "Configure()", Board + "SendHighscore(board-level-2, 1234)", Board + "UnlockAchievement(first-win)", Board + "ShowLeaderboards()")]
	public void LeaderboardsGoThroughThePlatformImplementation(bool android, string prefix, params string[] lines)
	{
		if (android)
		{
			Application.platform = RuntimePlatform.Android;
		}
		// No scores manager exists until the managers are built.
		Assert.Null(ScoresManager.Instance);
		LevelScene.BuildManagers();
		AestharScoresManager scores = (AestharScoresManager)ScoresManager.Instance;
		// AndroidLevelId[1] is the board for the second level, "board-level-2" in the expected
		// lines.
		scores.SendHighscore(scores.AndroidLevelId[1], 1234);
		scores.UnlockAchievement("first-win");
		scores.ShowLeaderboards();
		// Only lines with the chosen implementation's prefix are compared. Off Android the
		// configure line names the leaderboards key.
		Assert.Equal(lines, Host.Logs.Where(l => l.StartsWith(prefix)));
	}

	[Fact]
	public void StatisticsReachFlurryAndAnalyticsOnlyWhileEnabled()
	{
		LevelScene.BuildManagers();
		StatisticsManager stats = StatisticsManager.Instance;
		Dictionary<string, string> level = new Dictionary<string, string> { { "Level", "1" } };
		int mark = Host.Logs.Count;
		// While enabled, each TrackEvent writes two lines, one with its details and timed flag and
		// one with the bare event name. EndTimedEvent writes one line.
		stats.TrackEvent("Start", true);
		stats.TrackEvent("Death", level, false);
		stats.EndTimedEvent("Start", level);
		// Once disabled, none of the three calls below writes anything.
		stats.StatisticsEnabled = false;
		stats.TrackEvent("Hidden", true);
		stats.TrackEvent("Hidden", level, true);
		stats.EndTimedEvent("Hidden", level);
		Assert.Equal(new[] {
			"Warning: [FlurryDummt] Track event: Start timed: True",
			"Warning: [FlurryDummt] Track event: Start",
			"Warning: [FlurryDummt] Track event: Death with params: Level=1 timed: False",
			"Warning: [FlurryDummt] Track event: Death",
			"Warning: [FlurryDummt] End timed event: Start with params: Level=1" }, Host.Logs.Skip(mark));
	}

	[Fact]
	public void StatisticsOnAndroidSendParametersAsAJavaHashMap()
	{
		Application.platform = RuntimePlatform.Android;
		LevelScene.BuildManagers();
		int mark = Host.Logs.Count;
		// On Android the parameters are copied into a new java.util.HashMap with put for each
		// pair. The name and map go to the bridge's TrackEvent, a name-only TrackEvent follows,
		// and the dummy is not used.
		StatisticsManager.Instance.TrackEvent("Death", new Dictionary<string, string> { { "Level", "1" } }, false);
		List<string> logs = Host.Logs.Skip(mark).ToList();
		Assert.Contains("[Android] new java.util.HashMap()", logs);
		Assert.Contains("[Android] java.util.HashMap.put(Level, 1)", logs);
		Assert.Contains(logs, l => l.StartsWith("[Android] com.belledor.zenbevan.UnityFlurry.FlurryImpl.GetInstance().TrackEvent(Death, "));
		Assert.Contains("[Android] com.belledor.zenbevan.UnityAnalytics.AnalyticsImpl.GetInstance().TrackEvent(Death)", logs);
		Assert.DoesNotContain(logs, l => l.Contains("[FlurryDummt]"));
	}

	[Fact]
	public void LevelGoToMenuEndsTheLevelTimedEvent()
	{
		Host.Scenes["MainMenu"] = () => { };
		LevelManager manager = LoadLevel();
		// Leaving the level ends its "Time at level 1" timed event, with no parameters, before the
		// main menu loads a frame later.
		manager.GoToMenu();
		Frames(1);
		Assert.Contains("Warning: [FlurryDummt] End timed event: Time at level 1 with params: ", Host.Logs);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void KeysRaiseMovementsPressedAndReleased()
	{
		GenericControl control = LevelScene.Widget<GenericControl>("Player", null);
		List<string> moves = new List<string>();
		control.MovementRequested += (s, m) => moves.Add(m.Movement + " " + m.Activated);
		// Space raises two jump movements, pressed then released. The right arrow raises the rider
		// attack, pressed then released.
		Press(KeyCode.Space);
		Press(KeyCode.RightArrow);
		Assert.Equal(new[] { "jumpJoined True", "jumpMount True", "jumpJoined False", "jumpMount False",
			"attackRider True", "attackRider False" }, moves);
	}

	static ControlsManager Controls(MobileControlType type, float size, float sensitivity)
	{
		// The settings are written before the manager exists because it applies them when it
		// starts, one frame after activation.
		Settings settings = GameManager.Instance.Settings;
		settings.mobileControl = type;
		settings.sizeOfButtons = size;
		settings.sensitivity = sensitivity;
		GameManager.Instance.Settings = settings;
		GameObject go = Inactive("Controls");
		ControlsManager controls = go.AddComponent<ControlsManager>();
		controls.touchControls = LevelScene.Node("Touch", go.transform, Vector3.zero);
		controls.mountZone = LevelScene.Widget<GestureRecognizer>("MountZone", controls.touchControls.transform);
		controls.riderZone = LevelScene.Widget<GestureRecognizer>("RiderZone", controls.touchControls.transform);
		controls.buttonControls = LevelScene.Node("Buttons", go.transform, Vector3.zero);
		// The jump button sits in a holder so a test can tell the holder's scale from the
		// button's.
		LevelScene.Widget<BaseButton>("Jump", LevelScene.Node("JumpHolder", controls.buttonControls.transform, Vector3.zero).transform);
		go.SetActive(true);
		Frames(1);
		return controls;
	}

	[Fact]
	public void ControlsApplyTypeSizeAndSensitivityFromTheSettingsAtStart()
	{
		ControlsManager controls = Controls(MobileControlType.Buttons, 1.5f, 0.3f);
		Assert.False(controls.touchControls.activeSelf);
		Assert.True(controls.buttonControls.activeSelf);
		Transform jump = controls.buttonControls.GetComponentInChildren<BaseButton>().transform;
		// The size scales the holder and leaves the button at 1, and the sensitivity becomes the
		// pixel threshold of both gesture zones.
		Assert.Equal(Vector3.one * 1.5f, jump.parent.localScale);
		Assert.Equal(Vector3.one, jump.localScale);
		Assert.Equal(0.3f, controls.mountZone.PixelsThreshold);
		Assert.Equal(0.3f, controls.riderZone.PixelsThreshold);
	}

	[Fact]
	public void YellowCrystalWarningShowsTakenOfTotalAndResetsOnRestart()
	{
		LevelManager manager = LoadLevel();
		GameObject warning = manager.controlsManager.yellowWarning;
		// Within ten seconds of level time the warning shows collected of total yellow crystals,
		// here 1 of 3. A restart hides it.
		Assert.True(RunUntil(() => warning.activeSelf, 10f));
		Assert.Equal("1/3", manager.controlsManager.yellowWarningLabel.text);
		manager.RestartLevel();
		Assert.False(warning.activeSelf);
	}

	[Theory]
	[InlineData(MobileControlType.Touch)]
	[InlineData(MobileControlType.Buttons)]
	public void ChosenControlIsAppliedAndSaved(MobileControlType chosen)
	{
		SelectControlMenu menu = LevelScene.Widget<SelectControlMenu>("SelectControl", null);
		TweenAlpha fade = LevelScene.Widget<TweenAlpha>("Fade", menu.transform);
		fade.enabled = false;
		bool touch = chosen == MobileControlType.Touch;
		// The controls start on the other type so the switch is visible.
		ControlsManager controls = Controls(touch ? MobileControlType.Buttons : MobileControlType.Touch, 1f, 0.5f);
		if (touch)
		{
			menu.OnTouchableSelected();
		}
		else
		{
			menu.OnButtonSelected();
		}
		Assert.Equal(touch, controls.touchControls.activeSelf);
		Assert.Equal(!touch, controls.buttonControls.activeSelf);
		// Choosing a control swaps the active control set, starts the menu's fade and saves the
		// choice, which Reloaded reads back.
		Assert.True(fade.enabled);
		Assert.Equal(chosen, Reloaded().mobileControl);
	}
}
