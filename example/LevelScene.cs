// The objects a level scene of the game holds, built in code as the engine would load them from
// the scene file: the persistent managers (when the game has none yet), the floor, the player
// pair, the camera rig, the start trigger, crystals, the finish, the HUD, the pause menu with its
// options prefab, the end-of-level menu, the mobile controls and the LevelManager.
using UnityEngine;
using Zenbevan;

/// <summary>
/// Register puts Build into Host.Scenes under Name, and Build assembles the level in a fixed order:
/// managers first, then floor, camera rig, player, triggers, crystals and finally the LevelManager.
/// Objects whose components read their fields on waking are created inactive, filled in, then
/// activated, because Unity defers Awake on an inactive object until it is switched on. Layers link
/// the parts: the floor sits on FloorLayer, which the player's ground, crush and ceiling masks
/// test, and the characters sit on PlayerLayer, which the finish trigger filters on. The helpers
/// Node, Widget and Box keep each object to a name, a parent, a local position and its components.
/// </summary>
public static class LevelScene
{
	/// <summary>
	/// The key in Host.Scenes and the name of the first Level entry in GameManager's world data, so
	/// the loaded scene and the saved progress refer to the same level.
	/// </summary>
	public const string Name = "Level1";
	/// <summary>
	/// Used as a mask by shifting: 1 &lt;&lt; 8 = 256 for the player's floor, crush and ceiling
	/// masks.
	/// </summary>
	public const int FloorLayer = 8;
	/// <summary>
	/// Shifted the same way for the finish filter: 1 &lt;&lt; 9 = 512.
	/// </summary>
	public const int PlayerLayer = 9;
	/// <summary>
	/// The floor box is centred at x 150 and is 400 wide, so it runs from -50 to 350 and the finish
	/// at x 100 stands on it.
	/// </summary>
	public const float FinishX = 100f;

	public static void Register()
	{
		// Overwrites any earlier builder under the same name, so calling Register twice is
		// harmless; it must run before the scene is loaded.
		Host.Scenes[Name] = Build;
	}

	/// <summary>
	/// Setting transform.parent keeps the world position, so localPosition is set afterwards to
	/// make the position relative to the parent; with a null parent the object stays at the root
	/// and the position is a world position.
	/// </summary>
	public static GameObject Node(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>
	/// The widget sits at its parent's origin; callers that need an offset move it afterwards, as
	/// EndButton does.
	/// </summary>
	public static T Widget<T>(string name, Transform parent) where T : Component
	{
		return Node(name, parent, Vector3.zero).AddComponent<T>();
	}

	public static AudioClip Clip(string name)
	{
		// One second of silent mono audio: 44100 samples on 1 channel at 44100 Hz, not streamed.
		return AudioClip.Create(name, 44100, 1, 44100, false);
	}

	static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>The managers the game's first scene holds; kept across scenes.</summary>
	public static void BuildManagers()
	{
		if (Object.FindObjectOfType<GameManager>() == null)
		{
			GameObject go = new GameObject("GameManager");
			// Kept inactive so GameManager's OnAwake, which reads flurryKey and analyticsKey, runs
			// only at the activation below, after every field has been set.
			go.SetActive(false);
			GameManager gm = go.AddComponent<GameManager>();
			gm.flurryKey = "flurry-key";
			gm.analyticsKey = "analytics-key";
			// One world with two levels; Level2 starts locked, so CanPlayNextLevel(1) checks
			// levels[1].locked and returns false until UnlockLevel opens it.
			gm.worldData = new WorldData[] { new WorldData() { levels = new Level[] {
				new Level() { name = Name },
				new Level() { name = "Level2", locked = true, yellowCristalsToOpen = 1 } } } };
			gm.levelSongs = new SongForLevel[] { new SongForLevel() { clip = Clip("song"), fadeSeconds = 1f, volume = 0.8f } };
			gm.pauseSong = Clip("pause");
			gm.winSound1 = Clip("win1");
			gm.winSound2 = Clip("win2");
			gm.loseSound = Clip("lose");
			go.SetActive(true);
		}
		if (GameObject.Find("AdsManager") == null)
		{
			GameObject go = new GameObject("Ads");
			go.SetActive(false);
			go.AddComponent<AdsManager>().adsUnitId = "ads-unit";
			go.SetActive(true);
		}
		if (GameObject.Find("ScoresManager") == null)
		{
			GameObject go = new GameObject("Scores");
			go.SetActive(false);
			AestharScoresManager scores = go.AddComponent<AestharScoresManager>();
			scores.leaderboardsKey = "leaderboards-key";
			// One board id for each zero-based level, matching the two levels above.
			scores.AndroidLevelId = new string[] { "board-level-1", "board-level-2" };
			go.SetActive(true);
		}
	}

	public static void Build()
	{
		// Runs first, so GameManager.Instance exists before any level component reads its settings
		// in Start.
		BuildManagers();

		GameObject floor = Node("Floor", null, new Vector3(150f, -0.5f, 0f));
		floor.layer = FloorLayer;
		// The box centred at y -0.5 with height 1 puts the floor's top surface at y 0.
		Box(floor, new Vector3(400f, 1f, 10f), false);

		// The camera rig carries the player pair along.
		GameObject rig = Node("ScrollCamera", null, Vector3.zero);
		GameObject cam = Node("Camera", rig.transform, new Vector3(0f, 3f, -10f));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		rig.AddComponent<ScrollCamera>();

		// The pair is parented under the rig, so the rig's movement carries both characters.
		Player player = BuildPlayer(rig.transform);

		GameObject start = Node("FollowTrigger", null, new Vector3(0f, 0.5f, 0f));
		// A 2 by 1 by 4 trigger spanning y 0 to 1 around the origin, where the pair starts;
		// FollowTrigger fires once on the first player contact and starts the cameras and the
		// level.
		Box(start, new Vector3(2f, 1f, 4f), true);
		start.AddComponent<FollowTrigger>();

		// 100 and 500 become each crystal's Mana.points.
		BuildCrystal("Crystal", new Vector3(30f, 1f, 0f), 100);
		BuildCrystal("YellowCrystal", new Vector3(60f, 1f, 0f), 500);

		GameObject managerObject = new GameObject("LevelManager");
		// Stays inactive until every reference below is set; it is switched on only at the end of
		// Build.
		managerObject.SetActive(false);
		LevelManager manager = managerObject.AddComponent<LevelManager>();

		GameObject finish = Node("Finish", null, new Vector3(FinishX, 2f, 0f));
		Box(finish, new Vector3(1f, 10f, 10f), true);
		SendMessageOnCollision sender = finish.AddComponent<SendMessageOnCollision>();
		// Only colliders on PlayerLayer (mask 512) send the messages.
		sender.colliderLayer = 1 << PlayerLayer;
		// On entering, the LevelManager gets LevelComplete and then StopPlayerAtEnd, in that
		// order.
		sender.messageOnTriggerEnter = new SendMessageOnCollision.MessageData[] {
			new SendMessageOnCollision.MessageData() { target = managerObject, message = "LevelComplete" },
			new SendMessageOnCollision.MessageData() { target = managerObject, message = "StopPlayerAtEnd" } };
		// The remaining events get empty arrays, so they have nothing to send.
		sender.messageOnTriggerStay = sender.messageOnTriggerExit = new SendMessageOnCollision.MessageData[0];
		sender.messageOnCollisionEnter = sender.messageOnCollisionStay = sender.messageOnCollisionExit = new SendMessageOnCollision.MessageData[0];

		GameObject hud = Node("HUD", null, Vector3.zero);
		manager.scoreLabel = Widget<UILabel>("Score", hud.transform);
		manager.timeLabel = Widget<UILabel>("Time", hud.transform);
		manager.pauseButton = Widget<UISprite>("PauseButton", hud.transform);

		manager.player = player;
		manager.levelNumber = 1;
		manager.deathDelayToShowMenu = 1f;
		manager.levelCameras = new ScrollCamera[] { rig.GetComponent<ScrollCamera>() };
		// The three audio sources are children of the LevelManager object, so they are created
		// while it is still inactive.
		manager.gameMusic = Widget<AudioSource>("GameMusic", managerObject.transform);
		manager.bossMusic = Widget<AudioSource>("BossMusic", managerObject.transform);
		manager.menuMusic = Widget<AudioSource>("MenuMusic", managerObject.transform);
		manager.pauseMenu = BuildPauseMenu();
		manager.endLevelMenu = BuildEndOfLevel();
		// The controls are built under the camera so the touch zones move with the view.
		manager.controlsManager = BuildControls(cam.transform);
		managerObject.SetActive(true);
	}

	static Player BuildPlayer(Transform rig)
	{
		GameObject playerObject = Node("Player", rig, Vector3.zero);
		playerObject.AddComponent<AudioSource>();
		playerObject.AddComponent<GenericControl>();
		Player player = playerObject.AddComponent<Player>();

		// Height 2 with its centre at 1 puts the controller's bottom at the mount's origin, which
		// is 2 above the player.
		GameObject mount = Character("Mount", playerObject.transform, new Vector3(0f, 2f, 0f), 2f, 0.5f);
		// At the mount's local y 2, which is player-local y 4, the same height at which the rider
		// is created.
		GameObject node = Node("RiderNode", mount.transform, new Vector3(0f, 2f, 0f));
		// A trigger 1 high centred 2.5 above the mount, so it spans mount-local y 2 to 3 around
		// the rider node; the tag lets it be recognised when the rider passes through it.
		GameObject mountCollision = Node("MountCollision", mount.transform, new Vector3(0f, 2.5f, 0f));
		mountCollision.tag = "MountCollision";
		Box(mountCollision, new Vector3(1.5f, 1f, 1.5f), true);
		// Built beside the mount, at the node, so its local x is the one it keeps while split.
		GameObject rider = Character("Rider", playerObject.transform, new Vector3(0f, 4f, 0f), 1.5f, 0.4f);

		player.mount = mount.transform;
		player.rider = rider.transform;
		player.riderNodeOnMount = node.transform;
		// All three masks test only the floor layer, 256.
		player.FloorLayers = 1 << FloorLayer;
		player.crushMask = 1 << FloorLayer;
		player.ceilMask = 1 << FloorLayer;
		return player;
	}

	static GameObject Character(string name, Transform parent, Vector3 position, float height, float radius)
	{
		GameObject go = Node(name, parent, position);
		go.layer = PlayerLayer;
		CharacterController controller = go.AddComponent<CharacterController>();
		controller.height = height;
		controller.radius = radius;
		// Half the height puts the controller's bottom at the object's origin, for example 0.75
		// for the rider's height of 1.5.
		controller.center = new Vector3(0f, height / 2f, 0f);
		Animator animator = go.AddComponent<Animator>();
		animator.AddState("Jump", "jump", 1f);
		animator.AddState("Attack", "isAttacking", 0.3f);
		go.AddComponent<CharacterMessageSender>();
		Widget<Projector>("Shadow", go.transform);
		return go;
	}

	static void BuildCrystal(string name, Vector3 position, int points)
	{
		GameObject go = Node(name, null, position);
		// The crystal gets the LevelElement tag.
		go.tag = "LevelElement";
		Box(go, Vector3.one, true);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<AudioSource>();
		go.AddComponent<SimpleAnimation>();
		Mana mana = go.AddComponent<Mana>();
		mana.points = points;
		// Empty arrays rather than null, so there are no particle systems to hide or show when the
		// crystal is taken.
		mana.hideOnTaken = new ParticleSystem[0];
		mana.showOnTaken = new ParticleSystem[0];
	}

	static PauseMenu BuildPauseMenu()
	{
		GameObject go = new GameObject("PauseMenu");
		// The menu is built inactive and stays that way; Build never activates it.
		go.SetActive(false);
		PauseMenu menu = go.AddComponent<PauseMenu>();
		menu.pcHelp = Node("PCHelp", go.transform, Vector3.zero);
		menu.padHelp = Node("PadHelp", go.transform, Vector3.zero);
		menu.mobileTouchHelp = Node("TouchHelp", go.transform, Vector3.zero);
		menu.mobileButtonsHelp = Node("ButtonsHelp", go.transform, Vector3.zero);
		menu.loadingScreen = Node("Loading", go.transform, Vector3.zero);
		// The loading screen starts hidden.
		menu.loadingScreen.SetActive(false);
		menu.optionsPrefab = BuildOptionsPrefab();
		return menu;
	}

	/// <summary>The options menu as a prefab, for the pause menu to add as a child.</summary>
	public static GameObject BuildOptionsPrefab()
	{
		GameObject prefab = Host.Prefab("Options");
		OptionsMenu options = prefab.AddComponent<OptionsMenu>();
		Transform t = prefab.transform;
		options.background = Node("Background", t, Vector3.zero);
		options.flags = new GameObject[] { Node("FlagEnglish", t, Vector3.zero), Node("FlagSpanish", t, Vector3.zero) };
		options.controls = new GameObject[] { Node("ControlTouch", t, Vector3.zero), Node("ControlButtons", t, Vector3.zero) };
		options.effectsToggle = Widget<UIToggle>("Effects", t);
		options.musicToggle = Widget<UIToggle>("Music", t);
		options.showOnMobile = new GameObject[0];
		options.exitButton = Widget<UIButton>("Exit", t);
		options.qualityLabel = Widget<UILabel>("Quality", t);
		options.resetButton = Node("Reset", t, Vector3.zero);
		options.sensitivityLabel = Node("SensitivityLabel", t, Vector3.zero);
		options.sensitivityLabels = new GameObject[0];
		// The field holds the scroll bar's GameObject, not the UIScrollBar component.
		options.sliderSensitivity = Widget<UIScrollBar>("Sensitivity", t).gameObject;
		ButtonsSize size = Widget<ButtonsSize>("ButtonsSize", t);
		// The label is a child of the ButtonsSize widget, and UpdateSize writes the translated
		// size name into it.
		size.label = Widget<UILabel>("SizeLabel", size.transform);
		options.buttonSize = size.gameObject;
		return prefab;
	}

	static GameObject BuildEndOfLevel()
	{
		GameObject go = new GameObject("EndOfLevel");
		go.SetActive(false);
		go.AddComponent<UIPanel>();
		go.AddComponent<TweenAlpha>();
		EndOfLevel end = go.AddComponent<EndOfLevel>();
		Transform t = go.transform;
		end.playersNameLabel = Widget<UILabel>("NameLabel", t);
		end.playersName = Widget<UIInput>("Name", t);
		end.scoreLabel = Widget<UILabel>("Score", t);
		end.timeLabel = Widget<UILabel>("TimeLabel", t);
		end.timeValue = Widget<UILabel>("TimeValue", t);
		end.manaLabel = Widget<UILabel>("ManaLabel", t);
		end.manaValue = Widget<UILabel>("ManaValue", t);
		end.rankLabels = new UILabel[] { Widget<UILabel>("Rank1", t), Widget<UILabel>("Rank2", t) };
		// The three buttons sit at x -2, 0 and 2, and the buttons array below keeps that
		// left-to-right order.
		end.mainMenuButton = EndButton("MainMenu", t, -2f);
		end.restartButton = EndButton("Restart", t, 0f);
		end.nextButton = EndButton("Next", t, 2f);
		end.buttons = new UIButton[] { end.mainMenuButton, end.restartButton, end.nextButton };
		end.starsContainer = Node("Stars", t, Vector3.zero);
		end.stars = new UISprite[3];
		end.starsFlames = new UISprite[3];
		// Three stars, each with a flame, named Star0 to Star2 and Flame0 to Flame2 under one
		// container.
		for (int i = 0; i < 3; i++)
		{
			end.stars[i] = Widget<UISprite>("Star" + i, end.starsContainer.transform);
			end.starsFlames[i] = Widget<UISprite>("Flame" + i, end.starsContainer.transform);
		}
		end.perfectLabel = Node("Perfect", t, Vector3.zero);
		end.loadingScreen = Node("Loading", t, Vector3.zero);
		end.loadingScreen.SetActive(false);
		return go;
	}

	static UIButton EndButton(string name, Transform parent, float x)
	{
		UIButton button = Widget<UIButton>(name, parent);
		button.transform.localPosition = new Vector3(x, 0f, 0f);
		// Each end button also gets a UIKeyNavigation component.
		button.gameObject.AddComponent<UIKeyNavigation>();
		return button;
	}

	static ControlsManager BuildControls(Transform camera)
	{
		GameObject go = new GameObject("Controls");
		// Inactive until the zones and the warning are set, then switched on before it is
		// returned.
		go.SetActive(false);
		ControlsManager controls = go.AddComponent<ControlsManager>();
		// The touch zones ride with the camera, each over half of the screen.
		controls.touchControls = Node("Touch", camera, new Vector3(0f, 0f, 1f));
		// Each zone is 6.8 wide, so centres at -3.4 and 3.4 put the mount zone over x -6.8 to 0
		// and the rider zone over 0 to 6.8, meeting at the centre.
		controls.mountZone = Zone("MountZone", controls.touchControls.transform, -3.4f);
		controls.riderZone = Zone("RiderZone", controls.touchControls.transform, 3.4f);
		controls.buttonControls = Node("Buttons", camera, new Vector3(0f, 0f, 1f));
		controls.yellowWarning = Node("YellowWarning", go.transform, Vector3.zero);
		controls.yellowWarningLabel = controls.yellowWarning.AddComponent<UILabel>();
		// The warning starts hidden; ControlsManager.OnYellowManaTaken shows it with a taken/total
		// count.
		controls.yellowWarning.SetActive(false);
		go.SetActive(true);
		return controls;
	}

	static GestureRecognizer Zone(string name, Transform parent, float x)
	{
		GameObject go = Node(name, parent, new Vector3(x, 0f, 0f));
		// A 6.8 by 10 collider gives the zone its area on screen.
		go.AddComponent<BoxCollider2D>().size = new Vector2(6.8f, 10f);
		GestureRecognizer zone = go.AddComponent<GestureRecognizer>();
		// Both gestures are on because ControlsManager subscribes to each zone's onTouch and
		// onSlide.
		zone.recognizeTouch = true;
		zone.recognizeSlide = true;
		return zone;
	}
}
