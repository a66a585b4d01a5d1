/*
 * Exercises the game's widget components by driving simulated touches, mouse input and frames,
 * then checking the visible results. Most tests build a scene with Camera2D, which puts a main
 * camera at z = -10, add colliders and components, and feed input through Touch, Hold or
 * Input.SetMouse. Time then moves on through Frames or Run. Gesture and drag handlers write into
 * the shared events list, so a test can assert the exact order of callbacks. The last tests cover
 * singleton lookup, creation and survival across scene loads, plus char-array and accuracy-bucket
 * comparison helpers.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Jobs 18-23: buttons, gestures, 2D drag and drop, visual behaviours, singletons, text helpers.</summary>
public class WidgetTests : GameTest
{
	/// <summary>
	/// Screen point over the unit box at the origin. The gesture test's own comment gives the
	/// screen width as 1024 pixels.
	/// </summary>
	private static readonly Vector2 On = new Vector2(512f, 384f);
	/// <summary>
	/// Screen point that misses every collider the tests place at the origin.
	/// </summary>
	private static readonly Vector2 Off = new Vector2(1000f, 700f);
	/// <summary>
	/// Records gesture and drag callbacks as short strings. xUnit makes a new test-class instance
	/// per test, so each test starts with an empty list.
	/// </summary>
	private readonly List<string> events = new List<string>();

	/// <summary>
	/// Target of the buttons' OnButton message. It records each sender so tests can check whether,
	/// and when, a press was delivered.
	/// </summary>
	private class Receiver : MonoBehaviour
	{
		public List<BaseButton> pressed = new List<BaseButton>();

		/// <summary>
		/// Private, yet the tests expect it to be reached by the message name "OnButton" set on
		/// each button.
		/// </summary>
		private void OnButton(BaseButton button)
		{
			pressed.Add(button);
		}
	}

	/// <summary>
	/// Placed in the scene by hand, so Instance should find it rather than create one.
	/// </summary>
	private class SceneThing : Singleton<SceneThing>
	{
	}

	/// <summary>
	/// Never placed in the scene, so Instance has to create it.
	/// </summary>
	private class LoneThing : Singleton<LoneThing>
	{
	}

	/// <summary>
	/// Used to check that the first instance survives a level load and later copies are removed.
	/// </summary>
	private class KeptThing : Singleton<KeptThing>
	{
	}

	/// <summary>
	/// The attribute names the prefab that Instance should clone.
	/// </summary>
	[Prefab("MyPrefab")]
	private class PrefabbedThing : Singleton<PrefabbedThing>
	{
	}

	/// <summary>
	/// Tagged MainCamera so Camera.main finds it, which is what lets screen points map onto the
	/// colliders.
	/// </summary>
	private static void Camera2D()
	{
		GameObject go = LevelScene.Node("Camera", null, new Vector3(0f, 0f, -10f));
		go.tag = "MainCamera";
		go.AddComponent<Camera>();
	}

	/// <summary>A button on a unit box at the screen's centre, sending OnButton to a receiver.</summary>
	private static T Button<T>(GameObject go, Receiver receiver) where T : BaseButton
	{
		go.AddComponent<BoxCollider2D>();
		T button = go.AddComponent<T>();
		// The button sends its message to this object; the message name must match
		// Receiver.OnButton.
		button.target = receiver.gameObject;
		button.message = "OnButton";
		button.sound = LevelScene.Clip("click");
		return button;
	}

	private static Receiver NewReceiver()
	{
		Camera2D();
		return new GameObject("Target").AddComponent<Receiver>();
	}

	/// <summary>
	/// Sends the same touch once per simulated frame until at least the given time has passed. For
	/// example, 0.4 seconds takes ceil(0.4 / FrameSeconds) frames.
	/// </summary>
	private static void Hold(int finger, Vector2 position, TouchPhase phase, float seconds)
	{
		for (float t = 0f; t < seconds; t += FrameSeconds)
		{
			Touch(finger, position, phase);
		}
	}

	[Fact]
	public void ButtonTouchScalesAndReleaseOverItPlaysSoundThenSendsMessage()
	{
		Receiver receiver = NewReceiver();
		BaseButton button = Button<BaseButton>(new GameObject("Button"), receiver);
		Touch(0, On, TouchPhase.Began);
		// Scale right after touch-down; it should be just above 1 and still growing.
		float pressed = button.transform.localScale.x;
		Frames(3);
		// The scale keeps rising over the next three frames, so the first value must stay at least
		// 0.01 below the current one.
		Assert.InRange(pressed, 1.001f, button.transform.localScale.x - 0.01f);
		Frames(12);
		// After about fifteen frames the press scale settles at 1.2.
		Assert.Equal(1.2, button.transform.localScale.x, 3);
		Touch(0, On, TouchPhase.Ended);
		// The click sound plays on the release frame itself, before the message is sent.
		Assert.Same(button.sound, button.audio.lastOneShot);
		// The message is delayed: nothing by 0.9 s, delivered by 1.1 s, and the scale is back at
		// 1.
		Run(0.9f);
		Assert.Empty(receiver.pressed);
		Run(0.2f);
		Assert.Equal(new BaseButton[] { button }, receiver.pressed);
		Assert.Equal(1.0, button.transform.localScale.x, 3);
	}

	[Fact]
	public void MousePressScalesAndReleaseOffTheButtonSendsNothing()
	{
		Receiver receiver = NewReceiver();
		EnableButtonWithColors button = Button<EnableButtonWithColors>(new GameObject("Button"), receiver);
		// A mouse press acts on the button just like a touch.
		Input.SetMouse(On, true);
		Frames(15);
		Assert.Equal(1.2, button.transform.localScale.x, 3);
		// The press is released away from the button, so it only scales back, with no sound and no
		// message.
		Input.SetMouse(Off, false);
		Run(1.5f);
		Assert.Equal(1.0, button.transform.localScale.x, 3);
		Assert.Null(button.audio.lastOneShot);
		Assert.Empty(receiver.pressed);
	}

	[Fact]
	public void AnotherFingersReleaseDoesNotReleaseTheButton()
	{
		Receiver receiver = NewReceiver();
		BaseButton button = Button<BaseButton>(new GameObject("Button"), receiver);
		Touch(0, On, TouchPhase.Began);
		// Finger 1 ends over the button, but only finger 0 started the press, so the release is
		// ignored.
		Touch(1, On, TouchPhase.Ended);
		Assert.Null(button.audio.lastOneShot);
		Touch(0, On, TouchPhase.Ended);
		Assert.Same(button.sound, button.audio.lastOneShot);
	}

	[Fact]
	public void DisabledColourButtonIgnoresPressAndShowsDisabledColours()
	{
		Receiver receiver = NewReceiver();
		// The object stays inactive until defaultEnabled is set, and the disabled colours are
		// expected as soon as it activates.
		GameObject go = Inactive("Button");
		SpriteRenderer sprite = LevelScene.Widget<SpriteRenderer>("Sprite", go.transform);
		TextMesh text = LevelScene.Widget<TextMesh>("Text", go.transform);
		EnableButtonWithColors button = Button<EnableButtonWithColors>(go, receiver);
		button.defaultEnabled = false;
		go.SetActive(true);
		// Both the child sprite and the child text take the disabled colour.
		Assert.Equal(button.disableColor, sprite.color);
		Assert.Equal(button.disableColor, text.color);
		Touch(0, On, TouchPhase.Began);
		Frames(5);
		Touch(0, On, TouchPhase.Ended);
		Run(1.5f);
		Assert.Equal(1.0, button.transform.localScale.x, 3);
		Assert.Null(button.audio.lastOneShot);
		Assert.Empty(receiver.pressed);
		button.SetEnabled(true);
		Assert.Equal(button.enableColor, sprite.color);
		Assert.Equal(button.enableColor, text.color);

		// Disabled while held: the release still scales back and frees the button, sending nothing.
		Touch(0, On, TouchPhase.Began);
		button.SetEnabled(false);
		Touch(0, On, TouchPhase.Ended);
		Run(0.5f);
		Assert.Equal(1.0, button.transform.localScale.x, 3);
		Assert.Empty(receiver.pressed);
		button.SetEnabled(true);
		Touch(0, On, TouchPhase.Began);
		// After a press that was cancelled by disabling, the button accepts a new press and scales
		// fully again.
		Frames(15);
		Assert.Equal(1.2, button.transform.localScale.x, 3);
	}

	[Fact]
	public void SpriteButtonWakesWithItsCameraAndSwapsSprites()
	{
		Receiver receiver = NewReceiver();
		GameObject go = Inactive("Button");
		GameObject enabled = LevelScene.Node("Enabled", go.transform, Vector3.zero);
		GameObject disabled = LevelScene.Node("Disabled", go.transform, Vector3.zero);
		EnableButtonWithSprites button = Button<EnableButtonWithSprites>(go, receiver);
		button.defaultEnabled = false;
		go.SetActive(true);
		AssertNoErrors();
		// On waking, the button picks up the camera tagged by Camera2D.
		Assert.Same(Camera.main, button.guiCamera);
		// The two children are switched: "Disabled" is shown while the button is disabled, and
		// "Enabled" after SetEnabled(true).
		Assert.True(disabled.activeSelf);
		Assert.False(enabled.activeSelf);
		button.SetEnabled(true);
		Assert.False(disabled.activeSelf);
		Assert.True(enabled.activeSelf);
	}

	private GestureRecognizer Gestures()
	{
		Camera2D();
		GameObject go = new GameObject("Pad");
		go.AddComponent<BoxCollider2D>();
		GestureRecognizer gestures = go.AddComponent<GestureRecognizer>();
		// Each callback adds a string so the tests can check both order and arguments.
		gestures.onTouch += (p, started) => events.Add("touch " + started);
		gestures.onSlide += (d, started) => events.Add("slide " + started + " " + d.x);
		// Long-touch time is rounded to one decimal so frame-step error does not break string
		// matches.
		gestures.onLongTouch += (p, seconds) => events.Add("long " + seconds.ToString("0.0"));
		return gestures;
	}

	[Fact]
	public void FastTapSendsStartThenEndAfterTheWait()
	{
		Gestures().recognizeTouch = true;
		Touch(0, On, TouchPhase.Began);
		Touch(0, On, TouchPhase.Ended);
		// A quick tap reports its start at once; its end comes between 0.4 s and 0.6 s later.
		Assert.Equal(new[] { "touch True" }, events);
		Run(0.4f);
		Assert.Single(events);
		Run(0.2f);
		Assert.Equal(new[] { "touch True", "touch False" }, events);
	}

	[Fact]
	public void SlowTapSendsStartWhileHeldAndEndOnRelease()
	{
		GestureRecognizer gestures = Gestures();
		gestures.recognizeTouch = true;
		gestures.recognizeLongTouch = true;
		Touch(0, On, TouchPhase.Began);
		// With long touch also on, a held touch reports its start only after 0.4 to 0.6 s and
		// reports its end on release.
		Hold(0, On, TouchPhase.Stationary, 0.4f);
		Assert.Empty(events);
		Hold(0, On, TouchPhase.Stationary, 0.2f);
		Assert.Equal(new[] { "touch True" }, events);
		Touch(0, On, TouchPhase.Ended);
		Assert.Equal(new[] { "touch True", "touch False" }, events);
	}

	[Fact]
	public void SlidePastThresholdStartsWhileHeldAndEndsOnRelease()
	{
		GestureRecognizer gestures = Gestures();
		gestures.recognizeTouch = true;
		gestures.recognizeSlide = true;
		gestures.usePercentage = true;
		// One frame runs Start first, so the threshold set next is not replaced by Start.
		Frames(1);
		// Set after Start, as the pause options do: 0.05 of 1024 pixels.
		gestures.PixelsThreshold = 0.05f;
		Vector2 moved = On + new Vector2(100f, 0f);
		Touch(0, On, TouchPhase.Began);
		Hold(0, moved, TouchPhase.Moved, 0.4f);
		Assert.Empty(events);
		Hold(0, moved, TouchPhase.Moved, 0.2f);
		// Like the slow tap, the slide is reported only after 0.4 to 0.6 s of holding, carrying
		// the full 100-pixel offset.
		Assert.Equal(new[] { "slide True 100" }, events);
		Touch(0, moved, TouchPhase.Ended);
		Assert.Equal(new[] { "slide True 100", "slide False 100" }, events);
	}

	[Fact]
	public void LongTouchReportsItsTime()
	{
		Gestures().recognizeLongTouch = true;
		Touch(0, On, TouchPhase.Began);
		Hold(0, On, TouchPhase.Stationary, 0.2f);
		Touch(0, On, TouchPhase.Ended);
		// Only the long touch is on, so the release reports the held time, 0.2 s.
		Assert.Equal(new[] { "long 0.2" }, events);
	}

	[Fact]
	public void TouchStartedOffTheColliderIsIgnored()
	{
		Gestures().recognizeTouch = true;
		Touch(0, Off, TouchPhase.Began);
		Touch(0, Off, TouchPhase.Ended);
		Run(0.6f);
		Assert.Empty(events);
	}

	[Fact]
	public void GestureIgnoresFingersItDoesNotOwn()
	{
		Gestures().recognizeTouch = true;
		Touch(0, On, TouchPhase.Began);
		Input.SetTouches(new Touch(0, On, TouchPhase.Stationary), new Touch(1, On, TouchPhase.Ended));
		Frames(1);
		Assert.Empty(events);
		Touch(0, On, TouchPhase.Ended);
		// The tap ends only when finger 0, the finger that began it, lifts; finger 1's release in
		// between adds nothing.
		Assert.Equal(new[] { "touch True" }, events);
	}

	private DragManager2D DragScene()
	{
		Camera2D();
		DragManager2D manager = new GameObject("Drag").AddComponent<DragManager2D>();
		// Created in the order 1, 3, 2 so that picking by creation order would differ from picking
		// by sortingOrder.
		foreach (int order in new[] { 1, 3, 2 })
		{
			GameObject go = LevelScene.Node("Order" + order, manager.transform, Vector3.zero);
			go.AddComponent<SpriteRenderer>().sortingOrder = order;
			go.AddComponent<BoxCollider2D>();
			go.AddComponent<Draggable2D>();
		}
		manager.OnDragStarted += d => events.Add("start " + d.name);
		manager.OnDragEnded += d => events.Add("end " + d.name);
		return manager;
	}

	[Fact]
	public void TopmostDraggableFollowsTheFingerWithItsDragSprite()
	{
		DragManager2D manager = DragScene();
		Draggable2D top = manager.transform.Find("Order3").GetComponent<Draggable2D>();
		top.spriteOnDrag = LevelScene.Node("Dragged", top.transform, Vector3.zero);
		top.spriteOnDrag.SetActive(false);
		Touch(0, On, TouchPhase.Began);
		Assert.Equal(new[] { "start Order3" }, events);
		// While dragged, the object's own renderer is hidden and spriteOnDrag is shown; on drop
		// they swap back.
		Assert.False(top.renderer.enabled);
		Assert.True(top.spriteOnDrag.activeSelf);
		// The test expects 76.8 screen pixels to equal one world unit, so this move puts the
		// object at (1, 1).
		Touch(0, On + new Vector2(76.8f, 76.8f), TouchPhase.Moved);
		Assert.Equal(1.0, top.transform.position.x, 3);
		Assert.Equal(1.0, top.transform.position.y, 3);
		// Only the picked object moves; the overlapping ones stay at the origin.
		Assert.Equal(Vector3.zero, manager.transform.Find("Order2").position);
		Touch(0, On, TouchPhase.Ended);
		Assert.Equal(new[] { "start Order3", "end Order3" }, events);
		Assert.True(top.renderer.enabled);
		Assert.False(top.spriteOnDrag.activeSelf);
	}

	[Fact]
	public void UndraggableIsSkippedForTheNextOneDown()
	{
		DragManager2D manager = DragScene();
		// The topmost object is marked not draggable, so the pick falls to sortingOrder 2 rather
		// than 1.
		manager.transform.Find("Order3").GetComponent<Draggable2D>().IsDraggable = false;
		Touch(0, On, TouchPhase.Began);
		Assert.Equal(new[] { "start Order2" }, events);
	}

	[Fact]
	public void VisualBehavioursFaceCopySortingHideAndRotate()
	{
		Camera2D();
		GameObject board = LevelScene.Node("Board", null, new Vector3(3f, 4f, 0f));
		board.AddComponent<Billboard>();
		SpriteRenderer parent = LevelScene.Widget<SpriteRenderer>("Parent", null);
		parent.sortingLayerID = 3;
		parent.sortingOrder = 7;
		SpriteRenderer child = LevelScene.Widget<SpriteRenderer>("Child", parent.transform);
		child.gameObject.AddComponent<SetSortingLayer>();
		GameObject pcHidden = new GameObject("Touch hint");
		pcHidden.AddComponent<HideOnPC>();
		SimpleAnimation spin = LevelScene.Widget<SimpleAnimation>("Spin", null);
		Frames(30);
		// The board at (3, 4, 0) seen from the camera at (0, 0, -10) lies along (3, 4, 10). Its
		// forward must match that direction almost exactly.
		Assert.True(Vector3.Dot(board.transform.forward, new Vector3(3f, 4f, 10f).normalized) > 0.999f);
		// The child copies both the parent's sorting layer and its order.
		Assert.Equal(3, child.sortingLayerID);
		Assert.Equal(7, child.sortingOrder);
		Assert.False(pcHidden.activeSelf);
		// After 30 frames the spin object is expected to have turned 45 degrees about Y.
		Assert.InRange(spin.transform.eulerAngles.y, 44.5f, 45.5f);
	}

	[Fact]
	public void AnimatedUVsScrollAndWrapPastOne()
	{
		AnimatedUVs uvs = LevelScene.Widget<MeshRenderer>("Water", null).gameObject.AddComponent<AnimatedUVs>();
		uvs.speed = new Vector2(0.6f, -0.6f);
		Frames(120);
		Vector2 offset = uvs.renderer.material.GetTextureOffset("Main");
		// 0.6 per second has passed 1 and wrapped, leaving about 0.2 and -0.2. For example, 1.2
		// over two seconds at 60 frames per second gives 0.2.
		Assert.InRange(offset.x, 0.18f, 0.22f);
		Assert.InRange(offset.y, -0.22f, -0.18f);
	}

	[Fact]
	public void FramedAnimationCyclesFramesAtFps()
	{
		FramedAnimation anim = LevelScene.Widget<MeshRenderer>("Flag", null).gameObject.AddComponent<FramedAnimation>();
		anim.fps = 10;
		anim.frames = new Texture[] { new Texture2D(), new Texture2D(), new Texture2D() };
		// Starting three frames in and stepping six frames at a time puts each check mid-way
		// through a 10 fps frame when frames run at 60 per second. The fourth check sees frame 0
		// again.
		Frames(3);
		foreach (int frame in new[] { 0, 1, 2, 0 })
		{
			Assert.Same(anim.frames[frame], anim.renderer.material.mainTexture);
			Frames(6);
		}
	}

	[Fact]
	public void MaterialOnQualityFollowsGameQuality()
	{
		GameManager manager = GameManager.Instance;
		MaterialOnQuality quad = LevelScene.Widget<MeshRenderer>("Quad", null).gameObject.AddComponent<MaterialOnQuality>();
		quad.materialPerQuality = new[] { new Material(), new Material() };
		Frames(1);
		// The default quality uses index 0.
		Assert.Same(quad.materialPerQuality[0], quad.renderer.material);
		Settings settings = manager.Settings;
		settings.quality = AestharQuality.High;
		// Settings is assigned back through the setter, and the material is expected to change at
		// once, with no frame in between.
		manager.Settings = settings;
		Assert.Same(quad.materialPerQuality[1], quad.renderer.material);
	}

	[Fact]
	public void ShowNormalsDrawsFromTheMeshFilter()
	{
		GameObject go = new GameObject("Mesh");
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { Vector3.zero, Vector3.up };
		mesh.normals = new[] { Vector3.back, Vector3.back };
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		go.AddComponent<ShowNormals>();
		// The gizmo callback is called directly; the test only checks that drawing from the
		// MeshFilter logs no errors.
		go.SendMessage("OnDrawGizmosSelected");
		AssertNoErrors();
	}

	[Fact]
	public void SingletonFindsTheSceneInstanceElseCreatesOne()
	{
		SceneThing thing = new GameObject("Thing").AddComponent<SceneThing>();
		Assert.Same(thing, SceneThing.Instance);
		LoneThing lone = LoneThing.Instance;
		// A created singleton is named after its type and can be found in the scene.
		Assert.Equal(typeof(LoneThing).ToString(), lone.name);
		Assert.Same(lone, Find<LoneThing>());
	}

	[Fact]
	public void SingletonWithPrefabAttributeClonesThePrefab()
	{
		PrefabbedThing prefab = Host.Prefab("MyPrefab").AddComponent<PrefabbedThing>();
		PrefabbedThing thing = PrefabbedThing.Instance;
		// Instance is a clone of the prefab, not the prefab itself, and it is active in the scene.
		Assert.NotSame(prefab, thing);
		Assert.True(thing.gameObject.activeInHierarchy);
		Assert.Same(thing, Find<PrefabbedThing>());
	}

	[Fact]
	public void SingletonKeepsTheFirstAcrossScenesAndDestroysLaterCopies()
	{
		KeptThing first = new GameObject("First").AddComponent<KeptThing>();
		KeptThing second = null;
		Host.Scenes["Next"] = () => second = new GameObject("Second").AddComponent<KeptThing>();
		Application.LoadLevel("Next");
		Frames(1);
		Assert.Equal("Next", Application.loadedLevelName);
		// Right after the load, both copies exist for one frame; on the next frame the later one
		// is gone and Instance is still the first.
		Assert.True(first != null && second != null);
		Frames(1);
		Assert.True(second == null);
		Assert.Same(first, KeptThing.Instance);
		Assert.Single(Object.FindObjectsOfType<KeptThing>());
	}

	[Fact]
	public void TextHelpersCutAtNullAndCompareByAccuracyBuckets()
	{
		// The result stops at the first '\0'; with no null, the whole array is used.
		Assert.Equal("ab", new[] { 'a', 'b', '\0', 'c' }.ArrayToString());
		Assert.Equal("xy", new[] { 'x', 'y' }.ArrayToString());
		Assert.True(new Color32(1, 2, 3, 4).Compare(new Color32(1, 2, 3, 4)));
		Assert.False(new Color32(1, 2, 3, 4).Compare(new Color32(1, 2, 3, 5)));
		// With accuracy 100, components are compared in buckets of 0.01. 0.123 and 0.129 both fall
		// in bucket 12, but 0.131 falls in bucket 13.
		Assert.True(new Vector3(0.123f, 1f, -2f).Compare(new Vector3(0.129f, 1f, -2f), 100));
		Assert.False(new Vector3(0.129f, 1f, -2f).Compare(new Vector3(0.131f, 1f, -2f), 100));
		Quaternion q = new Quaternion(0.5f, 0.5f, 0.5f, 0.5f);
		Assert.True(q.Compare(new Quaternion(0.501f, 0.5f, 0.5f, 0.5f), 100));
		// Comparison goes component by component, so -q counts as different from q.
		Assert.False(q.Compare(new Quaternion(-0.5f, -0.5f, -0.5f, -0.5f), 100));
	}
}
