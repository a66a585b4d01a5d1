/*
 * Moves an enemy along the positions list in a loop and decides what happens when the player
 * touches it. Each leg is a Move coroutine that eases from one point to the next and, on arrival,
 * starts the following leg. A falcon punch or a touch from above kills it: die plays a sound,
 * turns off its collider, sets the animator's dead flag and lets Fall drop it to the floor, and
 * the patrol loop stops. On level restart a dead enemy returns to its starting pose and patrols
 * again.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class KillableEnemy : LevelElement
{
	public Transform[] positions;
	public LayerMask floor;
	public Collider colliderExternal;
	public AudioClip DieSound;
	public float secondsTransitioning = 3f;
	public bool LookAtTarget = true;

	private bool alive = true;
	private Vector3 initialPos;
	private Quaternion initialRot;
	private int lastDestiny;
	public float StompAngleTolerance = 20f;
	public float stompHeightTolerance = 0.2f;
	public float stompWidthTolerance = 0.2f;
	private Animator anim;

	private float relativeJumpForce = .7f;

	void Start()
	{
		initialPos = transform.position;
		initialRot = transform.rotation;
		anim = gameObject.GetComponent<Animator>();
		anim.SetBool("dead",!alive);
		// Needs at least two positions. The first leg runs from 0 to 1, and lastDestiny is set to
		// 1 to match.
		StartCoroutine(Move(positions[0],positions[1],transform,secondsTransitioning));
		lastDestiny =1;
	}

	void Update()
	{
	}

	IEnumerator Move(Transform start, Transform end, Transform moved, float seconds)
	{
		
		if (LookAtTarget)
		{
			moved.LookAt(end);
		}
		float accumTime = 0f;
		// accumTime goes from 0 to 1 over the given seconds, and SmoothStep eases the start and
		// end of each leg. Dying stops the loop on its next frame.
		while (accumTime <= 1f && alive)
		{
			accumTime += (Time.deltaTime / seconds);
			moved.position = Vector3.Lerp(start.position,end.position,Mathf.SmoothStep(0f,1f,accumTime));
			yield return null;
		}
		
		if (alive)
		{
			// Wraps after the last point: with 3 positions and lastDestiny 2, next is 0, so the
			// patrol loops back through positions[0].
			int next = ((lastDestiny + 1) >= positions.Length)? 0 : (lastDestiny + 1);
			StartCoroutine(Move(end,positions[next],moved,seconds));
			lastDestiny = next;
		}
	}

	override public void OnLevelRestarted()
	{
		if (!alive)
		{
			transform.position = initialPos;
			transform.rotation = initialRot;
			// Patrol resumes from positions[0] to [1], as Start sets it, with the collider that
			// die() turned off back on.
			lastDestiny = 1;
			alive = true;
			anim.SetBool("dead",!alive);
			colliderExternal.enabled = true;

			StartCoroutine(Move(positions[0],positions[1],transform,secondsTransitioning));
		}
	}

	public IEnumerator Fall()
	{
		// Drops at a constant 9.8 units per second, with no acceleration, until a 0.3-unit ray
		// along the enemy's own down axis hits the floor layers.
		while (!Physics.Raycast(transform.position,transform.up * -1f,.3f,floor))
		{
			var pos = transform.position;
			pos.y -= 9.8f * Time.deltaTime;
			transform.position = pos;
			yield return null;
		}
	}

	/// <summary>
	/// True when the player is within the height tolerance above the enemy's origin, or within the
	/// width tolerance of it in x while moving downward.
	/// </summary>
	bool testIfIsAbove (Vector3 pos, Vector3 up, Vector3 movement)
	{
		return ((pos.y+stompHeightTolerance) > transform.position.y ||
			(Mathf.Abs(pos.x - transform.position.x) < stompWidthTolerance && movement.y < 0));
	}

	void die()
	{
		if (DieSound != null)
		{
			GameManager.Instance.SoundSystem.PlayFX(audio,DieSound,true);
		}
		StartCoroutine(Fall());
		alive = false;
		colliderExternal.enabled = false;
		anim.SetBool("dead",true);
	}

	override public void OnPlayerInteractionStarted(Player p,Character character)
	{
		var above = testIfIsAbove(character.transform.position,character.transform.up,character.movement);
		// A falcon punch kills from any side. A touch from above kills and bounces the player with
		// relativeJumpForce. Any other touch kills the player, but only while the enemy is alive.
		if (character.FalconPunching)
		{
			die();
		} else if (above)
		{
			die();
			p.CollidedWithJumper(character, relativeJumpForce);
		} else {
			if (alive)
			{
				p.CollidedWithDeath(character);
			}
		}
		
	}
}
