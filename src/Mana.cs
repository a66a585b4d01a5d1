/*
 * Collectible that reports itself to the player once when touched, plays a catch effect, and comes
 * back whole on level restart. OnPlayerInteractionStarted turns off the collider, calls CatchMana
 * and starts dissolve. dissolve hides the mesh and its animation, swaps the idle particles for the
 * catch particles and plays the sound, then turns the catch particles off after a second.
 * OnLevelRestarted reverses all of this and returns the mana to the position recorded in Start.
 */
using UnityEngine;
using System.Collections;

public class Mana : LevelElement
{
	public float timeToDissapearAfterCatch;
	public AudioClip clipOnCatch;
	public int points;
	public float particleVelocityOnCatch = 10f;
	public ParticleSystem[] hideOnTaken;
	public ParticleSystem[] showOnTaken;

	public Renderer geometry;

	private SimpleAnimation myAnim;
	
	/// <summary>
	/// Blocks a second catch. Only a restart clears it.
	/// </summary>
	private bool alreadyTaken;
	
	private Vector3 initialPosition;
	
	void Start()
	{
		if (geometry == null)
		{
			// With no renderer assigned, the first MeshRenderer among its children is used.
			geometry = GetComponentInChildren<MeshRenderer>();
		}

		myAnim = gameObject.GetComponent<SimpleAnimation>();
		
		initialPosition = transform.position;
	}

	override public void OnPlayerInteractionStarted (Player p, Character character)
	{
		if (!alreadyTaken)
		{
			base.OnPlayerInteractionStarted (p, character);

			// With the collider off and the flag set, the mana is caught only once per run.
			collider.enabled = false;
			p.CatchMana(this);
			StartCoroutine(dissolve());
			alreadyTaken = true;
		}
	}

	IEnumerator dissolve()
	{
		if (geometry != null)
		{
			geometry.enabled = false;
		}
		if (myAnim != null)
		{
			myAnim.enabled = false;
		}

		foreach(ParticleSystem parts in hideOnTaken)
		{
			parts.enableEmission = false;
		}
		foreach(ParticleSystem parts in showOnTaken)
		{
			parts.renderer.enabled = true;
			parts.enableEmission = true;
			parts.Play();

		}
		GameManager.Instance.SoundSystem.PlayFX(audio,clipOnCatch,true);
		// Waits until the end of this frame plus one scaled second, then stops the catch
		// particles.
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(1f);
		foreach(ParticleSystem parts in showOnTaken)
		{
			parts.enableEmission = false;
			parts.Stop();
			parts.renderer.enabled = false;
		}
		
	}

	override public void OnLevelRestarted()
	{
		base.OnLevelRestarted();
		if (geometry != null)
		{
			geometry.enabled = true;
		}
		if (myAnim != null)
		{
			myAnim.enabled = true;
		}

		foreach(ParticleSystem parts in hideOnTaken)
		{
			parts.enableEmission = true;
			parts.Play();
		}

		foreach(ParticleSystem parts in showOnTaken)
		{
			parts.Stop();
			parts.enableEmission = false;
		}

		collider.enabled = true;
		alreadyTaken = false;
		transform.position = initialPosition;
	}

}
