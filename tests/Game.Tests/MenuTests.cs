/*
 * Builds menu scenes by hand from LevelScene helpers and drives them with frames, keys and screen
 * touches to check the splash screens, the logo intro, the main menu and the 3D menu's touch
 * buttons. BuildMenu3D and BuildCamera set up a main camera at z -10 whose animator reaches its
 * Move state on the move trigger. Button places touchable colliders on the x axis, and Tap with
 * Screen turns a world x on that line into began and ended touch frames at a fixed screen point.
 * Scene loads are observed through Application.loadedLevelName, which these tests expect to be
 * empty before any load.
 */
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Splash screens, the logo intro, the main menu and the 3D main menu with its touch buttons.</summary>
public class MenuTests : GameTest
{
	/// <summary>
	/// Counts Reached messages; the method is private, so it is reached only by name as a message,
	/// the way messageAtEnd is expected to call it.
	/// </summary>
	public class Receiver : MonoBehaviour
	{
		public int calls;

		void Reached()
		{
			calls++;
		}
	}

	/// <summary>
	/// Set by BuildCamera so tests can read the camera's current animator state after a tap.
	/// </summary>
	private Animator cameraAnimator;

	/// <summary>A save file with high quality while the running quality level stays 0.</summary>
	private static void SaveHighQuality()
	{
		LevelScene.BuildManagers();
		// The settings are read, changed and assigned back, so the change goes through the
		// Settings setter.
		Settings settings = GameManager.Instance.Settings;
		settings.quality = AestharQuality.High;
		GameManager.Instance.Settings = settings;
	}

	private void BuildCamera()
	{
		GameObject cam = LevelScene.Node("Camera", null, new Vector3(0f, 0f, -10f));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cameraAnimator = cam.AddComponent<Animator>();
		// The move trigger leads to a Move state lasting 0.5 s; the touch buttons are given this
		// trigger name.
		cameraAnimator.AddState("Move", "move", 0.5f);
	}

	private MainMenu3D BuildMenu3D()
	{
		LevelScene.BuildManagers();
		BuildCamera();
		MainMenu3D menu3D = new GameObject("Menu3D").AddComponent<MainMenu3D>();
		menu3D.logo = LevelScene.Node("Logo", null, Vector3.zero);
		menu3D.music = LevelScene.Widget<AudioSource>("Music", menu3D.transform);
		menu3D.buttons3DParent = LevelScene.Node("Buttons", null, Vector3.zero);
		return menu3D;
	}

	/// <summary>
	/// A node at x on the y = 0 line with a BoxCollider, so a tap at the same world x lands on it.
	/// </summary>
	private static T Button<T>(Transform parent, float x) where T : ActionOnTouch
	{
		GameObject go = LevelScene.Node(typeof(T).Name, parent, new Vector3(x, 0f, 0f));
		go.AddComponent<BoxCollider>();
		return go.AddComponent<T>();
	}

	private static ShowMenuOnTouch MapButton(MainMenu3D menu3D)
	{
		// The map button opens an inactive Map menu carrying a BaseMenu and hides the logo while
		// it is shown; it is also wired in as menu3D.showMap.
		ShowMenuOnTouch button = Button<ShowMenuOnTouch>(menu3D.buttons3DParent.transform, 0f);
		button.cameraTrigger = "move";
		button.menuToShow = Inactive("Map");
		button.menuToShow.AddComponent<BaseMenu>();
		button.itemText = LevelScene.Node("MapText", button.transform, Vector3.zero);
		button.disableOnShow = new GameObject[] { menu3D.logo };
		menu3D.showMap = button;
		return button;
	}

	/// <summary>The screen point over world x on the line y = 0 (camera at (0,0,-10)).</summary>
	private static Vector2 Screen(float worldX)
	{
		// World x 0 gives (512, 384) and x 3 gives (742.4, 384).
		return new Vector2(512f + worldX * 76.8f, 384f);
	}

	private static void Tap(int finger, float worldX)
	{
		// Each phase runs in its own frame at the same point.
		Touch(finger, Screen(worldX), TouchPhase.Began);
		Touch(finger, Screen(worldX), TouchPhase.Ended);
	}

	[Fact]
	public void SplashMenuLoadsSavePlaysThunderAndLoadsNextScene()
	{
		SaveHighQuality();
		Host.Scenes["MainMenu"] = () => { };
		GameObject go = new GameObject("Splash");
		AudioSource audio = go.AddComponent<AudioSource>();
		SplashMenu splash = go.AddComponent<SplashMenu>();
		// With splashseconds 1 the next scene must not load by 0.9 s and must by 1.1 s; the first
		// frame already applies quality level 5 from the save and plays thunder.
		splash.splashseconds = 1f;
		splash.thunder = LevelScene.Clip("thunder");
		Frames(1);
		Assert.Equal(5, QualitySettings.GetQualityLevel());
		Assert.True(audio.isPlaying);
		Assert.Same(splash.thunder, audio.clip);
		Run(0.9f);
		Assert.Equal("", Application.loadedLevelName);
		Assert.True(RunUntil(() => Application.loadedLevelName == "MainMenu", 0.2f));
	}

	[Fact]
	public void SplashMenuKeySkipsOnlyAfterMinTime()
	{
		LevelScene.BuildManagers();
		Host.Scenes["MainMenu"] = () => { };
		new GameObject("Splash").AddComponent<SplashMenu>();
		// The key is held from the first frame, yet nothing loads by 0.9 s; MainMenu is loaded by
		// 1.1 s.
		Input.SetKey(KeyCode.Space, true);
		Run(0.9f);
		Assert.Equal("", Application.loadedLevelName);
		Run(0.2f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void SplashLoadsIntroAfterTimeToLoad()
	{
		Host.Scenes["Intro"] = () => { };
		// With timeToLoad 0.5 nothing loads at 0.4 s, and Intro is loaded by 0.6 s.
		new GameObject("Splash").AddComponent<Splash>().timeToLoad = 0.5f;
		Run(0.4f);
		Assert.Equal("", Application.loadedLevelName);
		Run(0.2f);
		Assert.Equal("Intro", Application.loadedLevelName);
	}

	[Fact]
	public void LogoIntroHideFadesPanelAndMusicToZeroOnceThenActivatesMenu3D()
	{
		MainMenu3D menu3D = BuildMenu3D();
		Collider button = Button<ActionOnTouch>(menu3D.buttons3DParent.transform, 0f).collider;
		GameObject intro = new GameObject("Intro");
		UIPanel panel = intro.AddComponent<UIPanel>();
		LogoIntroMenu logo = intro.AddComponent<LogoIntroMenu>();
		// A linear fade from alpha 1 at time 0 to 0 at time 1.
		logo.alphaFadeOut = AnimationCurve.Linear(0f, 1f, 1f, 0f);
		logo.music = LevelScene.Widget<AudioSource>("IntroMusic", intro.transform);
		logo.music.volume = 0.8f;
		logo.target = menu3D.gameObject;
		logo.messageOnFinish = "ActivateMenu3D";
		// The 3D menu's button stays disabled until the intro finishes and sends ActivateMenu3D.
		Frames(1);
		Assert.False(button.enabled);
		logo.hide();
		Run(0.5f);
		// The second hide halfway through must not restart the fade: after about 0.5 s alpha is
		// near 0.5 and the volume near 0.8 × 0.5 = 0.4.
		logo.hide();
		Frames(1);
		Assert.InRange(panel.alpha, 0.4f, 0.6f);
		Assert.InRange(logo.music.volume, 0.3f, 0.5f);
		// At the end the intro deactivates with alpha and volume at 0 and the button enabled.
		Assert.True(RunUntil(() => !intro.activeSelf, 1f));
		Assert.Equal(0f, panel.alpha);
		Assert.Equal(0f, logo.music.volume);
		Assert.True(button.enabled);
	}

	[Fact]
	public void MainMenuLoadsSavePlaysMenuMusicAndQuitsOnEscape()
	{
		SaveHighQuality();
		// A separate source named Music must play the menu clip on loop after the first frame.
		AudioSource music = LevelScene.Widget<AudioSource>("Music", null);
		MainMenu menu = new GameObject("MainMenu").AddComponent<MainMenu>();
		menu.menu = LevelScene.Clip("menu");
		Frames(1);
		Assert.Equal(5, QualitySettings.GetQualityLevel());
		Assert.True(music.isPlaying);
		Assert.Same(menu.menu, music.clip);
		Assert.True(music.loop);
		Assert.False(Application.quitRequested);
		// Escape sets Application.quitRequested.
		Press(KeyCode.Escape);
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void MainMenuOpensLevelSelectionOptionsAndHighScores()
	{
		LevelScene.BuildManagers();
		MainMenu menu = new GameObject("MainMenu").AddComponent<MainMenu>();
		menu.myAudio = menu.gameObject.AddComponent<AudioSource>();
		menu.levelSelection = Inactive("LevelSelection").AddComponent<LevelSelectionMenu>();
		menu.levelSelection.enabled = false;
		GameObject options = (GameObject)Object.Instantiate(LevelScene.BuildOptionsPrefab());
		options.SetActive(false);
		menu.options = options.GetComponent<OptionsMenu>();
		// After GoToOptions with these settings, flags[0] must be inactive and the quality label
		// read Alta, and GoBack without changes must leave the settings equal to these.
		Settings saved = new Settings { language = LanguageManager.Languages.Spanish, effects = true, music = true,
			sensitivity = 0.4f, sizeOfButtons = 1.5f, mobileControl = MobileControlType.Buttons, quality = AestharQuality.High };
		GameManager.Instance.Settings = saved;
		GameObject scores = Inactive("HighScores");
		menu.highscores = scores.AddComponent<HighScoreMenu>();
		menu.highscores.levelNameText = LevelScene.Widget<UILabel>("Level", scores.transform);
		menu.highscores.namesText = LevelScene.Widget<UILabel>("Names", scores.transform);
		menu.highscores.scoresText = LevelScene.Widget<UILabel>("Scores", scores.transform);
		Frames(1);
		menu.Play();
		Assert.False(menu.gameObject.activeSelf);
		Assert.True(menu.levelSelection.gameObject.activeSelf);
		menu.gameObject.SetActive(true);
		menu.GoToOptions();
		Assert.False(menu.gameObject.activeSelf);
		Assert.True(menu.options.gameObject.activeSelf);
		Assert.False(menu.options.flags[0].activeSelf);
		Assert.Equal("Alta", menu.options.qualityLabel.text);
		menu.options.GoBack();
		Assert.Equal(saved, GameManager.Instance.Settings);
		menu.gameObject.SetActive(true);
		menu.GoToHighScores();
		Assert.False(menu.gameObject.activeSelf);
		// High scores open on the first level's name.
		Assert.Equal(LevelScene.Name, menu.highscores.levelNameText.text);
		AssertNoErrors();
	}

	[Fact]
	public void ShowMenuOnTouchMovesCameraThenShowsAdSendsMessageAndOpensMenu()
	{
		MainMenu3D menu3D = BuildMenu3D();
		ShowMenuOnTouch button = MapButton(menu3D);
		Receiver receiver = new GameObject("Receiver").AddComponent<Receiver>();
		button.target = receiver.gameObject;
		button.messageAtEnd = "Reached";
		// The first tap comes before ActivateMenu3D and must not start the camera.
		Frames(1);
		Tap(0, 0f);
		Assert.False(cameraAnimator.GetCurrentAnimatorStateInfo(0).IsName("Move"));
		menu3D.ActivateMenu3D();
		Tap(0, 0f);
		// After activation the tap triggers Move and disables the button; the menu is hidden at
		// 0.3 s but shown within 0.5 s more, Reached arrives once, an interstitial is logged and
		// the item text and logo are hidden.
		Assert.True(cameraAnimator.GetCurrentAnimatorStateInfo(0).IsName("Move"));
		Assert.False(button.collider.enabled);
		Run(0.3f);
		Assert.False(button.menuToShow.activeSelf);
		Assert.True(RunUntil(() => button.menuToShow.activeSelf, 0.5f));
		Assert.Equal(1, receiver.calls);
		Assert.Contains("[AdmobBase] ShowInterstitial: ", Host.Logs);
		Assert.False(button.itemText.activeSelf);
		Assert.False(menu3D.logo.activeSelf);
	}

	[Fact]
	public void ShowMenuOnTouchRestoresButtonsWhenMenuCloses()
	{
		MainMenu3D menu3D = BuildMenu3D();
		ShowMenuOnTouch button = MapButton(menu3D);
		// Ads are off, and a sibling GodModeOnTouch at x 3 must be disabled while the map is open.
		button.showAd = false;
		Collider sibling = Button<GodModeOnTouch>(menu3D.buttons3DParent.transform, 3f).collider;
		Frames(1);
		menu3D.ActivateMenu3D();
		Tap(0, 0f);
		Assert.False(sibling.enabled);
		Assert.True(RunUntil(() => button.menuToShow.activeSelf, 1f));
		BaseMenu menu = button.menuToShow.GetComponent<BaseMenu>();
		// Closing through GoBack must re-enable both colliders, show the text and logo again,
		// rewind Move to time 0 and leave OnMenuIsClosed null.
		menu.GoBack();
		Assert.True(button.collider.enabled);
		Assert.True(sibling.enabled);
		Assert.True(button.itemText.activeSelf);
		Assert.True(menu3D.logo.activeSelf);
		Assert.True(cameraAnimator.GetCurrentAnimatorStateInfo(0).IsName("Move"));
		Assert.Equal(0f, cameraAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime);
		Assert.Null(menu.OnMenuIsClosed);
	}

	[Fact]
	public void ShowOptionsOnTouchOpensOptionsForMainMenuAndReloadsTextsOnClose()
	{
		MainMenu3D menu3D = BuildMenu3D();
		ShowOptionsOnTouch button = Button<ShowOptionsOnTouch>(menu3D.buttons3DParent.transform, 0f);
		button.cameraTrigger = "move";
		button.disableOnShow = new GameObject[0];
		button.showAd = false;
		button.menuToShow = (GameObject)Object.Instantiate(LevelScene.BuildOptionsPrefab());
		button.menuToShow.SetActive(false);
		TextMeshPro text = new GameObject("Text").AddComponent<TextMeshPro>();
		// A translated text with id LOW is cleared before the options close, so Low coming back
		// shows closing reloads texts; options opened from the 3D menu hide their exit button.
		text.gameObject.AddComponent<TextMeshProTranslate>().textId = "LOW";
		Frames(1);
		menu3D.ActivateMenu3D();
		Tap(0, 0f);
		Assert.True(RunUntil(() => button.menuToShow.activeSelf, 1f));
		OptionsMenu options = button.menuToShow.GetComponent<OptionsMenu>();
		Assert.False(options.exitButton.gameObject.activeSelf);
		text.text = "";
		options.GoBack();
		Assert.Equal("Low", text.text);
		Assert.True(button.collider.enabled);
	}

	[Fact]
	public void MainMenu3DOpensMapAtOnceWhenReturningToLevelSelect()
	{
		MainMenu3D menu3D = BuildMenu3D();
		ShowMenuOnTouch button = MapButton(menu3D);
		menu3D.music.clip = LevelScene.Clip("menu");
		GameManager.Instance.ShouldGoToSelectLevel = true;
		// Time is stopped and the level-select flag set before the first frame; that frame must
		// restart time, open the map with its button disabled and the logo hidden, start the music
		// and clear the flag.
		Time.timeScale = 0f;
		Frames(1);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(button.menuToShow.activeSelf);
		Assert.False(button.collider.enabled);
		Assert.False(menu3D.logo.activeSelf);
		Assert.True(menu3D.music.isPlaying);
		Assert.False(GameManager.Instance.ShouldGoToSelectLevel);
	}

	[Fact]
	public void ActionOnTouchTakesANewPressAfterAReleaseOutside()
	{
		LevelScene.BuildManagers();
		BuildCamera();
		Button<GodModeOnTouch>(new GameObject("Buttons").transform, 0f);
		// A press at x 0 released at x 3 and a press at x 3 released at x 0 must both leave god
		// mode off; the full tap that follows with finger 1 must still toggle it.
		Touch(0, Screen(0f), TouchPhase.Began);
		Touch(0, Screen(3f), TouchPhase.Ended);
		Touch(1, Screen(3f), TouchPhase.Began);
		Touch(1, Screen(0f), TouchPhase.Ended);
		Assert.False(GameManager.Instance.GodMode);
		Tap(1, 0f);
		Assert.True(GameManager.Instance.GodMode);
	}

	[Fact]
	public void GodModeOnTouchTogglesGodMode()
	{
		LevelScene.BuildManagers();
		BuildCamera();
		Button<GodModeOnTouch>(new GameObject("Buttons").transform, 0f);
		Tap(0, 0f);
		Assert.True(GameManager.Instance.GodMode);
		// A second tap turns god mode back off.
		Tap(0, 0f);
		Assert.False(GameManager.Instance.GodMode);
	}

	[Fact]
	public void LoadSceneOnTouchShowsPanelAndLoadsScene()
	{
		BuildCamera();
		// No managers are built; one tap shows the loading panel and loads Credits within its two
		// frames.
		LoadSceneOnTouch button = Button<LoadSceneOnTouch>(new GameObject("Buttons").transform, 0f);
		button.LevelToLoad = "Credits";
		button.panelToShow = Inactive("Loading");
		Host.Scenes["Credits"] = () => { };
		Tap(0, 0f);
		Assert.True(button.panelToShow.activeSelf);
		Assert.Equal("Credits", Application.loadedLevelName);
	}

	[Fact]
	public void LoadSceneOnTouchWithEmptyNameThrowsAndShowsNothing()
	{
		LoadSceneOnTouch button = new GameObject("Load").AddComponent<LoadSceneOnTouch>();
		button.LevelToLoad = "";
		button.panelToShow = Inactive("Loading");
		// ExecuteAction throws for an empty name before the panel is shown.
		Assert.Throws<System.ArgumentException>(() => button.ExecuteAction());
		Assert.False(button.panelToShow.activeSelf);
	}

	[Fact]
	public void ShowGlobalLeaderboardsOnTouchShowsTheBoards()
	{
		LevelScene.BuildManagers();
		BuildCamera();
		Transform buttons = new GameObject("Buttons").transform;
		Button<ShowGlobalLeaderboardsOnTouch>(buttons, 0f);
		// A URL button at x 3 next to the leaderboards button; its tap is expected to open no URL
		// here.
		OpenUrlOnTouch url = Button<OpenUrlOnTouch>(buttons, 3f);
		url.iosURL = url.androidURL = "http://store";
		Tap(0, 0f);
		Assert.Contains("[LeaderboardsDummy] ShowLeaderboards", Host.Logs);
		Tap(0, 3f);
		Assert.Null(Application.lastOpenedURL);
	}
}
