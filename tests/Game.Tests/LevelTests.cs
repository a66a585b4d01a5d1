/*
 * Drives the example level through the test host to check running, jumping, splitting, attacks,
 * level elements, the results screen and the pause menu. Most tests start from LoadLevel or the
 * local Load, and both run frames until the manager reports Playing. Load swaps the scene builder,
 * so extra objects are created inside the level load and exist before LevelManager's first frame.
 * Input goes through Press and Touch from GameTest and each frame advances 1/60 s, so timing
 * asserts use ranges or rounding. Most tests end with AssertNoErrors to catch exceptions that
 * scripts logged during the frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

/// <summary>Jobs 6 to 9: playing the example's level, its elements, its end and its pause.</summary>
public class LevelTests : GameTest
{
	/// <summary>Loads the level with extra objects built after the scene's own, before LevelManager starts.</summary>
	static LevelManager Load(Action add)
	{
		// Replaces the registered builder for this load so add runs right after LevelScene.Build,
		// inside the same load; objects it makes are present when the first frame starts
		// LevelManager, and add can already find that manager, as SwitchCameraTogglesLevelCameras
		// does.
		Host.Scenes[LevelScene.Name] = () => { LevelScene.Build(); add(); };
		Application.LoadLevel(LevelScene.Name);
		Host.Frame(FrameSeconds);
		LevelManager manager = Find<LevelManager>();
		// Three seconds is the limit for reaching Playing; a false result fails here instead of
		// letting later asserts run against a level still waiting.
		Assert.True(RunUntil(() => manager.CurrentState == LevelManager.States.Playing, 3f));
		return manager;
	}

	/// <summary>
	/// Puts a box collider on a new node at position; with size (1, 2, 1) at y 1 the box spans y 0
	/// to 2, and trigger chooses between a trigger zone and a solid block.
	/// </summary>
	static GameObject Box(string name, Vector3 position, Vector3 size, bool trigger)
	{
		GameObject go = LevelScene.Node(name, null, position);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	/// <summary>
	/// Runs frames for about the given seconds and returns the highest y seen, counting the
	/// starting y, so the peak is never below where the transform began.
	/// </summary>
	static float Peak(Transform t, float seconds)
	{
		float peak = t.position.y;
		for (float s = 0f; s < seconds; s += FrameSeconds)
		{
			Host.Frame(FrameSeconds);
			peak = Mathf.Max(peak, t.position.y);
		}
		return peak;
	}

	/// <summary>
	/// Makes a 1 wide, 2 tall trigger enemy standing on y 0 at x, with one patrol point per patrolZ
	/// value at the same x and y 1; Enemy(20f, 1f, 0f, 1f) gives points at z 0 and z 1, and seconds
	/// goes to secondsTransitioning.
	/// </summary>
	static KillableEnemy Enemy(float x, float seconds, params float[] patrolZ)
	{
		GameObject go = Box("Enemy", new Vector3(x, 1f, 0f), new Vector3(1f, 2f, 1f), true);
		go.tag = "LevelElement";
		go.AddComponent<Animator>();
		KillableEnemy enemy = go.AddComponent<KillableEnemy>();
		enemy.colliderExternal = go.GetComponent<Collider>();
		// A layer mask with only the floor layer's bit set.
		enemy.floor = 1 << LevelScene.FloorLayer;
		enemy.secondsTransitioning = seconds;
		enemy.positions = patrolZ.Select(z => LevelScene.Node("Point", null, new Vector3(x, 1f, z)).transform).ToArray();
		return enemy;
	}

	static EndOfLevel Results(LevelManager manager)
	{
		return manager.endLevelMenu.GetComponent<EndOfLevel>();
	}

	// Job 6

	[Fact]
	public void PairWaitsForStartTriggerThenRunsWithCamera()
	{
		// Loads without waiting for Playing so the state before the start can be checked two
		// frames in.
		LevelScene.Register();
		Application.LoadLevel(LevelScene.Name);
		Frames(2);
		LevelManager m = Find<LevelManager>();
		Transform rig = m.levelCameras[0].transform;
		Assert.Equal(LevelManager.States.WaitingForPlayerToStart, m.CurrentState);
		Assert.Equal(0f, rig.position.x);
		Assert.True(RunUntil(() => m.CurrentState == LevelManager.States.Playing, 3f));
		Run(1f);
		// One second after Playing the rig is expected near x 12, and the mount must share its x
		// to three decimals, so the camera follows the pair in x.
		Assert.InRange(rig.position.x, 11.5f, 12.5f);
		Assert.Equal(rig.position.x, m.player.mount.position.x, 3);
		AssertNoErrors();
	}

	[Fact]
	public void JointJumpIsShortWhenSpaceIsReleasedEarly()
	{
		Transform mount = LoadLevel().player.mount;
		Run(0.3f);
		// The floor height is taken after 0.3 s of running so both jumps are measured from the
		// same ground.
		float floor = mount.position.y;
		// Within 1.5 above the floor the mount still counts as grounded, so a tap lasts a few frames.
		Press(KeyCode.Space, 0.08f);
		// The tap holds Space for 0.08 s and the long press for 0.3 s; each peak is sampled over
		// 1.5 s of frames.
		float tapped = Peak(mount, 1.5f) - floor;
		Press(KeyCode.Space, 0.3f);
		float held = Peak(mount, 1.5f) - floor;
		Assert.InRange(held, 4.5f, 6f);
		// The held jump must rise 4.5 to 6 above the floor and the tap at least 2 less: a held
		// peak of 5 needs a tap under 3.
		Assert.True(tapped < held - 2f, tapped + " vs " + held);
		AssertNoErrors();
	}

	[Fact]
	public void SplitLetsMountJumpUnderRider()
	{
		Player p = LoadLevel().player;
		Run(0.3f);
		// Holding Up for 0.3 s splits the pair; the Space jump that follows must lift the mount
		// above y 4 while the rider stays more than 2 above it.
		Press(KeyCode.UpArrow, 0.3f);
		Assert.Equal(Player.PlayerMountStates.splitted, p.CurrentState);
		Press(KeyCode.Space, 0.3f);
		Assert.True(Peak(p.mount, 0.3f) > 4f);
		Assert.True(p.rider.position.y > p.mount.position.y + 2f);
		AssertNoErrors();
	}

	[Fact]
	public void RiderJumpFromFloorRejoinsMount()
	{
		Player p = LoadLevel().player;
		Run(0.5f);
		// A 0.05 s Up press splits briefly; after 1.2 s the rider must be down, more than 1 below
		// its node on the mount, and a second Up press from there must rejoin within 1 s and
		// reparent the rider to that node.
		Press(KeyCode.UpArrow, 0.05f);
		Run(1.2f);
		Assert.Equal(Player.PlayerMountStates.splitted, p.CurrentState);
		Assert.True(p.rider.position.y < p.riderNodeOnMount.position.y - 1f);
		Press(KeyCode.UpArrow, 0.1f);
		Assert.True(RunUntil(() => p.CurrentState == Player.PlayerMountStates.joined, 1f));
		Assert.Same(p.riderNodeOnMount, p.rider.parent);
		AssertNoErrors();
	}

	[Fact]
	public void RiderAttacksOncePerJump()
	{
		Character rider = LoadLevel().player.riderChar;
		Run(0.3f);
		// Before a split, Right does not punch; after one split jump exactly one punch is allowed,
		// a second Right in the air is ignored, and the count must drop back to 0 within 2 s.
		Press(KeyCode.RightArrow);
		Assert.False(rider.FalconPunching);
		Press(KeyCode.UpArrow, 0.3f);
		Press(KeyCode.RightArrow);
		Assert.True(rider.FalconPunching);
		Assert.True(RunUntil(() => !rider.FalconPunching, 1f));
		Press(KeyCode.RightArrow);
		Assert.False(rider.FalconPunching);
		Assert.Equal(1, rider.numberOfFalconPunchsDone);
		Assert.True(RunUntil(() => rider.numberOfFalconPunchsDone == 0, 2f));
		AssertNoErrors();
	}

	/// <summary>
	/// Splits, presses key for one frame, waits 0.6 s and returns the rider's height, so only the
	/// key differs between calls.
	/// </summary>
	static float RiderHeightAfterSplit(KeyCode key)
	{
		LevelManager m = LoadLevel();
		Run(0.3f);
		Press(KeyCode.UpArrow, 0.2f);
		Press(key);
		Run(0.6f);
		return m.player.rider.position.y;
	}

	[Fact]
	public void QuickReturnPullsRiderDownFaster()
	{
		// Tab gives the comparison height; Host.Reset between the runs lets the second LoadLevel
		// start from a fresh host.
		float plain = RiderHeightAfterSplit(KeyCode.Tab);
		Host.Reset();
		float quick = RiderHeightAfterSplit(KeyCode.DownArrow);
		// The quick return must leave the rider more than 1.5 lower after the same 0.6 s.
		Assert.True(quick < plain - 1.5f, quick + " vs " + plain);
		AssertNoErrors();
	}

	[Fact]
	public void WallAheadStopsPairAndCamera()
	{
		// A solid floor-layer wall 1 wide at x 20 spans x 19.5 to 20.5; the layer is set inside
		// add, so the wall is in place before the level starts.
		LevelManager m = Load(() => Box("Wall", new Vector3(20f, 1.5f, 0f), new Vector3(1f, 3f, 10f), false).layer = LevelScene.FloorLayer);
		Transform rig = m.levelCameras[0].transform;
		Run(2.5f);
		float x = rig.position.x;
		Run(0.5f);
		// An unchanged rig x across 0.5 s shows the camera stopped with the pair, between 15 and
		// 19, short of the wall's face at 19.5.
		Assert.Equal(x, rig.position.x);
		Assert.InRange(x, 15f, 19f);
		Assert.True(m.player.mountChar.colliding);
		AssertNoErrors();
	}

	[Fact]
	public void SwitchCameraTogglesLevelCameras()
	{
		Camera second = null;
		LevelManager m = Load(() =>
		{
			// The added rig gets its own Camera and AudioListener and becomes the second level
			// camera; levelCameras is an array, so it is replaced with a two-element one.
			second = new GameObject("Rig2").AddComponent<Camera>();
			second.gameObject.AddComponent<AudioListener>();
			LevelManager lm = Find<LevelManager>();
			lm.levelCameras = new[] { lm.levelCameras[0], second.gameObject.AddComponent<ScrollCamera>() };
		});
		Camera first = m.levelCameras[0].GetComponentInChildren<Camera>();
		// Only the first rig may start enabled; SwitchCamera from the pause menu moves camera and
		// listener to the second, and SwitchCameras on the manager moves them back.
		Assert.False(second.enabled || second.GetComponent<AudioListener>().enabled);
		m.pauseMenu.SwitchCamera();
		Assert.True(second.enabled && second.GetComponent<AudioListener>().enabled);
		Assert.False(first.enabled || first.GetComponent<AudioListener>().enabled);
		m.SwitchCameras();
		Assert.True(first.enabled && !second.enabled);
		AssertNoErrors();
	}

	// Job 7

	[Fact]
	public void CrystalsScoreShowYellowHideAndComeBackOnRestart()
	{
		LevelManager m = LoadLevel();
		Run(3f);
		// Three seconds in, the score shows five digits holding 100 and the clock shows minutes
		// and seconds.
		Assert.Equal("00100", m.scoreLabel.text);
		Assert.Equal("00:03", m.timeLabel.text);
		GameObject yellow = GameObject.Find("YellowCrystal");
		// Waits up to 4 s for the yellow crystal pickup: the warning counts 1 of 3 and the
		// crystal's collider and renderer are both off.
		Assert.True(RunUntil(() => m.controlsManager.yellowWarning.activeSelf, 4f));
		Assert.Equal("1/3", m.controlsManager.yellowWarningLabel.text);
		Assert.False(yellow.GetComponent<Collider>().enabled || yellow.GetComponent<Renderer>().enabled);
		// RestartLevel must restore the crystal, hide the warning and zero the score at once,
		// without running a frame.
		m.RestartLevel();
		Assert.True(yellow.GetComponent<Collider>().enabled && yellow.GetComponent<Renderer>().enabled);
		Assert.False(m.controlsManager.yellowWarning.activeSelf);
		Assert.Equal("00000", m.scoreLabel.text);
		AssertNoErrors();
	}

	[Fact]
	public void MegaManaSpinsAndRestartRestoresItAndRewindsParticles()
	{
		MegaMana mega = null;
		ParticleSystem dust = null;
		LevelManager m = Load(() =>
		{
			// A trigger 1 wide and 4 tall and deep at x 20 that reacts only to the player layer;
			// Sparks is its child particle system and Crystal the spinning transform with an idle
			// animation.
			GameObject go = Box("MegaMana", new Vector3(20f, 1f, 0f), new Vector3(1f, 4f, 4f), true);
			mega = go.AddComponent<MegaMana>();
			mega.includeLayers = 1 << LevelScene.PlayerLayer;
			LevelScene.Node("Sparks", go.transform, Vector3.zero).AddComponent<ParticleSystem>();
			mega.mana = LevelScene.Node("Crystal", go.transform, Vector3.zero).transform;
			mega.mana.gameObject.AddComponent<SimpleAnimation>();
			// Relies on adding ResetParticlesOnRestart also giving Dust a ParticleSystem;
			// otherwise dust is null and setting its time below throws.
			dust = new GameObject("Dust").AddComponent<ResetParticlesOnRestart>().GetComponent<ParticleSystem>();
		});
		SimpleAnimation idle = mega.mana.GetComponent<SimpleAnimation>();
		// The idle animation turning off marks the pair reaching the MegaMana.
		Assert.True(RunUntil(() => !idle.enabled, 3f));
		Run(2.5f);
		Quaternion before = mega.mana.rotation;
		Frames(1);
		// For unit quaternions |dot| is the cosine of half the angle between them; below 0.997
		// means more than about 8.9 degrees of turn in one frame, roughly 530 degrees a second at
		// 60 frames.
		Assert.True(Mathf.Abs(Quaternion.Dot(before, mega.mana.rotation)) < 0.997f);
		Assert.Equal(1000f, mega.GetComponentInChildren<ParticleSystem>().emissionRate);
		// Moving the particle clock to 2 s lets the restart show it rewound to 0, along with the
		// crystal's rotation and idle animation coming back.
		dust.time = 2f;
		m.RestartLevel();
		Assert.Equal(Quaternion.identity, mega.mana.rotation);
		Assert.True(idle.enabled);
		Assert.Equal(0f, dust.time);
		AssertNoErrors();
	}

	[Fact]
	public void EnemyDiesToAttackAndStompElseKillsAndResultsOfferOnlyRestart()
	{
		KillableEnemy punched = null, stomped = null, killer = null;
		LevelManager m = Load(() =>
		{
			// Three enemies on the run: x 20 to punch, x 45 to stomp, and x 80 left alone to kill
			// the pair.
			punched = Enemy(20f, 1f, 0f, 1f);
			stomped = Enemy(45f, 1f, 0f, 1f);
			killer = Enemy(80f, 1f, 0f, 1f);
		});
		Player p = m.player;
		Assert.True(RunUntil(() => p.mount.position.x > 17f, 3f));
		// X is pressed once the mount is past x 17, three short of the first enemy; an enemy
		// counts as dead when its external collider turns off and the Animator's dead flag is set.
		Press(KeyCode.X);
		Assert.True(RunUntil(() => !punched.colliderExternal.enabled, 1f));
		Assert.True(punched.GetComponent<Animator>().GetBool("dead"));
		// Space is held 0.3 s once the mount passes 45 - 8.3 = 36.7, so the jump lands on the
		// second enemy; the stomp must bounce the mount up faster than 15 and keep the level
		// Playing.
		Assert.True(RunUntil(() => p.mount.position.x > 45f - 8.3f, 3f));
		Press(KeyCode.Space, 0.3f);
		Assert.True(RunUntil(() => !stomped.colliderExternal.enabled, 1f));
		Assert.True(p.mountChar.movement.y > 15f);
		Assert.Equal(LevelManager.States.Playing, m.CurrentState);
		// The third enemy ends the level within 5 s and survives; the lose sound plays as menu
		// music and the results menu must appear within 1.2 s.
		Assert.True(RunUntil(() => m.CurrentState == LevelManager.States.End, 5f));
		Assert.True(killer.colliderExternal.enabled);
		Assert.Contains("Player has died", Host.Logs);
		Assert.Same(GameManager.Instance.loseSound, m.menuMusic.clip);
		Assert.True(m.menuMusic.isPlaying);
		Assert.True(RunUntil(() => m.endLevelMenu.activeSelf, 1.2f));
		EndOfLevel end = Results(m);
		// After a death only Restart is offered, and restarting stores no highscore for level 0.
		Assert.True(end.restartButton.gameObject.activeSelf);
		Assert.False(end.nextButton.gameObject.activeSelf);
		end.Restart();
		Assert.Equal(LevelManager.States.WaitingForPlayerToStart, m.CurrentState);
		Assert.Empty(GameManager.Instance.ScoreManager.GetHighscores(0));
		AssertNoErrors();
	}

	[Fact]
	public void EnemyFallenOnFromBesideKillsInsteadOfDying()
	{
		KillableEnemy enemy = null;
		LevelManager m = Load(() => enemy = Enemy(80f, 1f, 0f, 1f));
		Character mount = m.player.mountChar;
		// The mount sits 0.6 from the enemy's centre, beyond its 0.5 half width, and falls at 3 a
		// second; calling the interaction directly shows that a fall from beside is not a stomp.
		mount.transform.position = new Vector3(80.6f, 0f, 0f);
		mount.movement.y = -3f;
		enemy.OnPlayerInteractionStarted(m.player, mount);
		Assert.True(enemy.colliderExternal.enabled);
		Assert.Equal(LevelManager.States.End, m.CurrentState);
	}

	[Fact]
	public void RevivedEnemyGetsColliderBackAndPatrolsToThirdPoint()
	{
		KillableEnemy enemy = null;
		// Patrol points at z 0, 10 and 20 with 100 s transitions keep the enemy near its start
		// until it is punched.
		LevelManager m = Load(() => enemy = Enemy(20f, 100f, 0f, 10f, 20f));
		Assert.True(RunUntil(() => m.player.mount.position.x > 17f, 3f));
		Press(KeyCode.X);
		Assert.True(RunUntil(() => !enemy.colliderExternal.enabled, 1f));
		// Shortened to 0.5 s per leg before the restart revives it, so z is 10 at about 0.55 s, 18
		// to 20 after 1.05 s and near 0 after 1.55 s: after the third point it returns to the
		// first.
		enemy.secondsTransitioning = 0.5f;
		m.RestartLevel();
		Assert.True(enemy.colliderExternal.enabled);
		Run(0.55f);
		// Precision 0 rounds both values to whole numbers, so any z from 9.5 to 10.5 passes.
		Assert.Equal(10f, enemy.transform.position.z, 0);
		Run(0.5f);
		Assert.InRange(enemy.transform.position.z, 18f, 20f);
		Run(0.5f);
		Assert.InRange(enemy.transform.position.z, 0f, 2f);
		AssertNoErrors();
	}

	[Fact]
	public void LeverFiresOnceAndUndoesOnRestart()
	{
		MoveOnDemand door = null;
		LevelManager m = Load(() =>
		{
			// A trigger lever 1 wide and 10 tall at x 10, y 5, covering y 0 to 10, that reacts to
			// the player layer.
			Lever lever = Box("Lever", new Vector3(10f, 5f, 0f), new Vector3(1f, 10f, 4f), true).AddComponent<Lever>();
			lever.activeByLayers = 1 << LevelScene.PlayerLayer;
			door = LevelScene.Node("Door", null, new Vector3(0f, 0f, 5f)).AddComponent<MoveOnDemand>();
			door.targetPos = new Vector3(0f, 4f, 5f);
			door.timeToAction = 0.5f;
			Animator anim = door.gameObject.AddComponent<Animator>();
			// Each animator trigger leads to a 1 s state, so firing open or shut shows in the
			// current state name.
			anim.AddState("Open", "open", 1f);
			anim.AddState("Shut", "shut", 1f);
			// On firing, the lever sends Move to the door and fires open; on restart it sends
			// Restart and fires shut.
			lever.messages = new[] { new Lever.MessageData { target = door.gameObject, message = "Move" } };
			lever.triggers = new[] { new Lever.TriggerData { target = anim, triggerName = "open" } };
			lever.messagesOnRestart = new[] { new Lever.MessageData { target = door.gameObject, message = "Restart" } };
			lever.triggersOnRestart = new[] { new Lever.TriggerData { target = anim, triggerName = "shut" } };
		});
		Press(KeyCode.UpArrow, 0.2f);
		Assert.True(RunUntil(() => door.transform.position.y == 4f, 2f));
		Animator anim = door.GetComponent<Animator>();
		Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Open"));
		// Two trigger entries are logged, yet Move is sent only once: the lever fires on its first
		// activation alone.
		Assert.Equal(2, Host.Logs.Count(l => l.StartsWith("OnTriggerEnter: ")));
		Assert.Single(Host.Logs, "Moving");
		// Two restarts in a row must undo the lever once: the door back at its start, the animator
		// in Shut and Restarting logged a single time.
		m.RestartLevel();
		m.RestartLevel();
		Assert.Equal(new Vector3(0f, 0f, 5f), door.transform.position);
		Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Shut"));
		Assert.Single(Host.Logs, "Restarting");
		AssertNoErrors();
	}

	[Fact]
	public void MoveBetweenTwoObjectsLegLastsSecondsTransitioning()
	{
		// Built without a level: A at the origin, B at x 10 and 2 s per leg, so the bat is at x 5
		// after 1 s, 9.5 to 10 after 2 s and back at 5 after 3 s on the return leg.
		MoveBetweenTwoObjects mover = new GameObject("Mover").AddComponent<MoveBetweenTwoObjects>();
		mover.bat = new GameObject("Bat").transform;
		mover.positions = new[] { new GameObject("A").transform, LevelScene.Node("B", null, new Vector3(10f, 0f, 0f)).transform };
		mover.secondsTransitioning = 2f;
		Run(1f);
		Assert.Equal(5f, mover.bat.position.x, 0);
		Run(1f);
		Assert.InRange(mover.bat.position.x, 9.5f, 10f);
		Run(1f);
		Assert.Equal(5f, mover.bat.position.x, 0);
		AssertNoErrors();
	}

	static MoveOnDemand Sender(float x, int layers)
	{
		// A trigger 2 tall standing on y 0; every message list but trigger enter is left empty, so
		// only entering it sends Move, which takes the target to (1, 1, 1) within 0.1 s.
		SendMessageOnCollision sender = Box("Sender", new Vector3(x, 1f, 0f), new Vector3(1f, 2f, 4f), true).AddComponent<SendMessageOnCollision>();
		sender.colliderLayer = layers;
		MoveOnDemand target = new GameObject("Target").AddComponent<MoveOnDemand>();
		target.targetPos = Vector3.one;
		target.timeToAction = 0.1f;
		SendMessageOnCollision.MessageData[] none = new SendMessageOnCollision.MessageData[0];
		sender.messageOnTriggerEnter = new[] { new SendMessageOnCollision.MessageData { target = target.gameObject, message = "Move" } };
		// The chained assignments share one empty array across the unused lists.
		sender.messageOnTriggerStay = sender.messageOnTriggerExit = none;
		sender.messageOnCollisionEnter = sender.messageOnCollisionStay = sender.messageOnCollisionExit = none;
		return target;
	}

	[Fact]
	public void SendMessageOnCollisionFiltersByLayer()
	{
		MoveOnDemand toPlayer = null, toFloor = null;
		Load(() =>
		{
			toPlayer = Sender(10f, 1 << LevelScene.PlayerLayer);
			toFloor = Sender(12f, 1 << LevelScene.FloorLayer);
		});
		// Of the two senders on the pair's path, only the one masked to the player layer may move
		// its target; the floor-masked one leaves its target at the origin.
		Run(1.5f);
		Assert.Equal(Vector3.one, toPlayer.transform.position);
		Assert.Equal(Vector3.zero, toFloor.transform.position);
		AssertNoErrors();
	}

	[Fact]
	public void PlaySoundOnEventPlaysItsClip()
	{
		// Only the managers are built; sending AnimationEventOccured by name must play the first
		// sound as a one-shot on the torch's audio.
		LevelScene.BuildManagers();
		PlaySoundOnEvent torch = new GameObject("Torch").AddComponent<PlaySoundOnEvent>();
		torch.sounds = new[] { LevelScene.Clip("crackle") };
		torch.SendMessage("AnimationEventOccured");
		Assert.Same(torch.sounds[0], torch.audio.lastOneShot);
		AssertNoErrors();
	}

	[Fact]
	public void CharacterMessageSenderRelaysContactsWithTheirPhase()
	{
		// Five one-unit moves to the right carry the controller through the trigger zone at x 1.7
		// to 2.7 and into the solid wall starting at x 4.7.
		CharacterController body = new GameObject("Body").AddComponent<CharacterController>();
		CharacterMessageSender sender = body.gameObject.AddComponent<CharacterMessageSender>();
		List<string> seen = new List<string>();
		sender.OnCharacterTrigger += (c, state) => seen.Add(c.name + ":" + state);
		sender.OnCharacterHit += (hit, state) => seen.Add(hit.gameObject.name + ":" + state);
		Box("Zone", new Vector3(2.2f, 0f, 0f), new Vector3(1f, 4f, 4f), true);
		Box("Wall", new Vector3(5.2f, 0f, 0f), new Vector3(1f, 4f, 4f), false);
		for (int i = 0; i < 5; i++)
		{
			body.Move(Vector3.right);
		}
		// Trigger contacts report enter, stay and exit in that order, while the wall hit reports
		// only enter.
		Assert.Equal(new[] { "Zone:enter", "Zone:stay", "Zone:exit", "Wall:enter" }, seen);
		AssertNoErrors();
	}

	// Job 8

	[Fact]
	public void CompletingLevelShowsCountingResultsAfterDelayAndSavesStars()
	{
		LevelManager m = LoadLevel();
		EndOfLevel end = Results(m);
		// The level must finish within 10 s; the results then appear between 0.9 and 1.1 s after
		// the end, checked by 0.9 s of frames and then a 0.2 s RunUntil.
		Assert.True(RunUntil(() => m.CurrentState == LevelManager.States.End, 10f));
		Run(0.9f);
		Assert.False(m.endLevelMenu.activeSelf);
		Assert.True(RunUntil(() => m.endLevelMenu.activeSelf, 0.2f));
		string time = m.timeLabel.text;
		// Finishing marks level 0 of world 0 as played with a score of 1, both in memory and in
		// savegame.xml read back through XmlSerializer.
		Level level = GameManager.Instance.worldData[0].levels[0];
		Assert.True(level.played);
		Assert.Equal(1f, level.score);
		string file = File.ReadAllText(Path.Combine(Application.persistentDataPath, "savegame.xml"));
		SaveGame saved = (SaveGame)new XmlSerializer(typeof(SaveGame)).Deserialize(new StringReader(file));
		Assert.Equal(1f, saved.worlds[0].levels[0].score);
		// While the results count up every button stays disabled; 1 s in, the time row shows but
		// not the score, and 4.5 s later the values, rank labels, first star, its flame and all
		// buttons are filled in.
		Assert.DoesNotContain(end.buttons, b => b.isEnabled);
		Run(1f);
		Assert.True(end.timeValue.enabled);
		Assert.False(end.scoreLabel.enabled);
		Run(4.5f);
		Assert.Equal(time, end.timeValue.text);
		Assert.Equal("001/001", end.manaValue.text);
		Assert.True(end.rankLabels.All(l => l.enabled));
		Assert.Equal(new[] { 1f, 0f, 0f }, end.stars.Select(s => s.fillAmount));
		Assert.True(end.starsFlames[0].gameObject.activeSelf);
		Assert.True(end.buttons.All(b => b.isEnabled));
		AssertNoErrors();
	}

	[Fact]
	public void KeySkipsResultsAndSaveDataStoresNamedScoreAndSendsIt()
	{
		LevelManager m = LoadLevel();
		EndOfLevel end = Results(m);
		Assert.True(RunUntil(() => m.endLevelMenu.activeSelf, 12f));
		Run(0.4f);
		// Return during counting skips to the filled results at once, yet the next button enables
		// only 0.25 s later.
		Press(KeyCode.Return);
		Assert.True(end.scoreLabel.enabled);
		Assert.Equal("001/001", end.manaValue.text);
		Assert.Equal(1f, end.stars[0].fillAmount);
		Assert.False(end.nextButton.isEnabled);
		Run(0.25f);
		Assert.True(end.nextButton.isEnabled);
		string score = end.scoreLabel.text;
		// The typed name is stored with the score on leaving: ReturnToMainMenu shows the loading
		// screen, the scene changes a frame later, and the single highscore holds the name, the
		// score as six digits and a logged leaderboard send.
		end.playersName.value = "Ann";
		Host.Scenes["MainMenu"] = () => { };
		end.ReturnToMainMenu();
		Assert.True(end.loadingScreen.activeSelf);
		Frames(1);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		PointsScore best = (PointsScore)GameManager.Instance.ScoreManager.GetHighscores(0).Single();
		Assert.Equal("Ann", best.name);
		Assert.Equal(score, best.points.ToString("000000"));
		Assert.Contains("[LeaderboardsDummy] SendHighscore to board-level-1 with score " + best.points, Host.Logs);
		AssertNoErrors();
	}

	[Fact]
	public void StarsFillByHalfStepsAndPerfectNeedsThree()
	{
		LevelManager m = LoadLevel();
		EndOfLevel end = Results(m);
		// The results object is activated and Configure is called directly, so the star rules are
		// checked without finishing the level.
		m.endLevelMenu.SetActive(true);
		// With half-fill levels 0.3, 0.4 and 0.6: 0.4 fills nothing, 0.5 fills star 1 to 0.3, 1.5
		// gives 1, 0.4, 0, 2.5 gives 1, 1, 0.6, and 3 fills all. A flame shows only on a full
		// star, and perfect shows only at 3.
		end.starsHalfFillLevel = new[] { 0.3f, 0.4f, 0.6f };
		float[] amounts = { 0.4f, 0.5f, 1.5f, 2.5f, 3f };
		float[][] fills = { new[] { 0f, 0f, 0f }, new[] { 0.3f, 0f, 0f }, new[] { 1f, 0.4f, 0f }, new[] { 1f, 1f, 0.6f }, new[] { 1f, 1f, 1f } };
		for (int i = 0; i < amounts.Length; i++)
		{
			end.Configure(1, 100, 2, 2, 10f, true, amounts[i], m);
			end.FillAllValues();
			Assert.Equal(fills[i], end.stars.Select(s => s.fillAmount));
			Assert.Equal(fills[i].Select(f => f == 1f), end.starsFlames.Select(f => f.gameObject.activeSelf));
			Assert.Equal(amounts[i] == 3f, end.perfectLabel.activeSelf);
		}
		AssertNoErrors();
	}

	[Theory]
	[InlineData(true, false, "Credits")]
	[InlineData(false, true, "Level2")]
	[InlineData(false, false, "MainMenu")]
	public void NextLevelGoesToCreditsNextLevelOrLevelSelect(bool credits, bool unlocked, string scene)
	{
		LevelManager m = LoadLevel();
		EndOfLevel end = Results(m);
		// Registers an empty builder for the scene each case expects.
		Host.Scenes[scene] = () => { };
		m.showCreditsAfterEnd = credits;
		// Level 1 of world 0 is locked unless the case unlocks it.
		GameManager.Instance.worldData[0].levels[1].locked = !unlocked;
		m.endLevelMenu.SetActive(true);
		end.Configure(1, 100, 1, 1, 10f, true, 1f, m);
		// The main menu button is hidden when credits follow; NextLevel shows the loading screen
		// and the scene changes within two frames, and only the main menu case asks for level
		// select.
		Assert.Equal(!credits, end.mainMenuButton.gameObject.activeSelf);
		end.NextLevel();
		Assert.True(end.loadingScreen.activeSelf);
		Frames(2);
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Equal(scene == "MainMenu", GameManager.Instance.ShouldGoToSelectLevel);
		AssertNoErrors();
	}

	// Job 9

	[Fact]
	public void EscapePausesTimeAndMusicShowsHelpAndAdThenKeepPlayingResumes()
	{
		LevelManager m = LoadLevel();
		Transform rig = m.levelCameras[0].transform;
		Run(0.5f);
		// Escape stops time and swaps the game song for the pause song; with the control type the
		// level starts with, the touch help shows and an interstitial is logged.
		Press(KeyCode.Escape);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(LevelManager.States.Pause, m.CurrentState);
		Assert.Same(GameManager.Instance.pauseSong, m.gameMusic.clip);
		Assert.True(m.pauseMenu.gameObject.activeSelf && m.pauseMenu.mobileTouchHelp.activeSelf);
		Assert.False(m.pauseMenu.pcHelp.activeSelf || m.pauseMenu.mobileButtonsHelp.activeSelf);
		Assert.Contains(Host.Logs, l => l.StartsWith("[AdmobBase] ShowInterstitial"));
		// Camera x and music volume stay put through 0.5 s of frames while paused.
		float x = rig.position.x;
		Run(0.5f);
		Assert.Equal(x, rig.position.x);
		Assert.Equal(1f, m.gameMusic.volume);
		// KeepPlaying restores time and the level's first song and hides the menu; the pair must
		// then cover more than 5 in 0.5 s.
		m.pauseMenu.KeepPlaying();
		Assert.Equal(1f, Time.timeScale);
		Assert.Same(GameManager.Instance.levelSongs[0].clip, m.gameMusic.clip);
		Assert.False(m.pauseMenu.gameObject.activeSelf);
		Run(0.5f);
		Assert.True(rig.position.x > x + 5f);
		// Pausing with the PC control type shows the PC help instead of the touch help.
		m.TogglePause(GenericControl.ControlType.PC);
		Assert.True(m.pauseMenu.pcHelp.activeSelf && !m.pauseMenu.mobileTouchHelp.activeSelf);
		AssertNoErrors();
	}

	[Fact]
	public void RestartFromPauseResetsPairAndPointsAndWaitsForStart()
	{
		LevelManager m = LoadLevel();
		Transform rig = m.levelCameras[0].transform;
		Assert.True(RunUntil(() => m.scoreLabel.text == "00100", 4f));
		Press(KeyCode.Escape);
		// Restarting from the pause menu restores time, hides the menu and zeroes points at once;
		// positions reset a frame later, so camera and mount are checked after Frames(1).
		m.pauseMenu.RestartLevel();
		Assert.Equal(1f, Time.timeScale);
		Assert.False(m.pauseMenu.gameObject.activeSelf);
		Assert.Equal(LevelManager.States.WaitingForPlayerToStart, m.CurrentState);
		Assert.Equal("00000", m.scoreLabel.text);
		Frames(1);
		Assert.Equal(0f, rig.position.x);
		Assert.Equal(0f, m.player.mount.position.x, 3);
		// A pause before the start resumes to waiting, not playing.
		Press(KeyCode.Escape);
		m.pauseMenu.KeepPlaying();
		Assert.Equal(LevelManager.States.WaitingForPlayerToStart, m.CurrentState);
		// The start is reached again within 1 s, and the camera moves more than 5 in the next 0.5
		// s.
		Assert.True(RunUntil(() => m.CurrentState == LevelManager.States.Playing, 1f));
		Run(0.5f);
		Assert.True(rig.position.x > 5f);
		AssertNoErrors();
	}

	[Fact]
	public void GoToMenuOpensOptionsAsChildAndAppliesControlsWhenClosed()
	{
		LevelManager m = LoadLevel();
		Press(KeyCode.Escape);
		// GoToMenu opens the options as a child of the pause menu; choosing the next control and
		// going back applies button controls to the level and the pause help, and a frame later no
		// options menu is left under the pause menu, active or not.
		m.pauseMenu.GoToMenu();
		OptionsMenu options = m.pauseMenu.GetComponentInChildren<OptionsMenu>();
		Assert.Same(m.pauseMenu.transform, options.transform.parent);
		options.SelectNextControl();
		options.GoBack();
		Assert.Equal(MobileControlType.Buttons, GameManager.Instance.Settings.mobileControl);
		Assert.True(m.controlsManager.buttonControls.activeSelf);
		Assert.False(m.controlsManager.touchControls.activeSelf);
		Assert.True(m.pauseMenu.mobileButtonsHelp.activeSelf);
		Assert.False(m.pauseMenu.mobileTouchHelp.activeSelf);
		Frames(1);
		Assert.Empty(m.pauseMenu.GetComponentsInChildren<OptionsMenu>(true));
		AssertNoErrors();
	}
}
