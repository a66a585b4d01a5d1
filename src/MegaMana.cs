/*
 * End-of-level crystal effect. When a collider in includeLayers enters the trigger, finish spins
 * the mana transform around this object, raises it by upIncrement and raises particle emission to
 * particlesOnEnd over finishTime seconds. After that it keeps spinning at the full rate.
 * OnLevelRestarted stops that coroutine through alive and restores the position, rotation,
 * emission and idle animation.
 */
using UnityEngine;
using System.Collections;

public class MegaMana : LevelElement
{
	private Vector3 initialPosition;
	private Quaternion initialRotation;

	public LayerMask includeLayers;
	
	public Transform mana;
	
	private ParticleSystem parts;
	private float initialParticles;
	private float finishTime = 2f;
	public int particlesOnEnd = 1000;
	public float upIncrement = 0f;
	
	private float finalRotation = 720f;
	
	public bool alive = true;
	private bool finishing;
	
	// Use this for initialization
	void Start ()
	{
		parts = gameObject.GetComponentInChildren<ParticleSystem>();
		initialParticles = parts.emissionRate;
		// The pose recorded here is where a restart puts the crystal back.
		initialPosition = mana.transform.position;
		initialRotation = mana.transform.rotation;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void OnTriggerEnter(Collider other)
	{
		// << binds tighter than &, so this tests the layer's bit in the mask. finishing stops a
		// second entry from starting another finish.
		if ((1 << other.gameObject.layer & (int) includeLayers) != 0 && !finishing)
		{
			finishing = true;
			StartCoroutine(finish());
		}
	}
	
	IEnumerator finish()
	{
		// Both loops below run until a restart sets alive to false.
		alive = true;
		float accumTime = 0f;
		Vector3 initialPos = mana.transform.position;
		Vector3 endPos = initialPos;
		mana.gameObject.GetComponent<SimpleAnimation>().enabled = false;
		endPos.y += upIncrement;
		
		while (accumTime <= 1f && alive)
		{
			accumTime += (Time.deltaTime / finishTime);
			// Spin speed eases from 0 to 720 degrees per second; for example, at accumTime 0.5
			// SmoothStep gives 0.5, so the speed is 360 degrees per second.
			float rotationSpeed = Mathf.Lerp(0f,finalRotation,Mathf.SmoothStep(0f,1f,accumTime));
			mana.RotateAround(transform.position,Vector3.up,rotationSpeed*Time.deltaTime);
			
			// Emission and height ramp linearly over the same finishTime, so both reach their end
			// values as the spin reaches full speed.
			parts.emissionRate = Mathf.Lerp(initialParticles,particlesOnEnd,accumTime);
			mana.transform.position = Vector3.Lerp(initialPos,endPos,accumTime);
			
			yield return null;
		}
		
		while (alive)
		{
			mana.RotateAround(transform.position,Vector3.up,finalRotation*Time.deltaTime);
			yield return null;
		}
	}

	override public void OnLevelRestarted()
	{
		base.OnLevelRestarted();
		// Ends the finish on its next frame before the crystal and its emission are put back.
		alive = false;
		finishing = false;
		parts.emissionRate = initialParticles;
		mana.position = initialPosition;
		mana.rotation = initialRotation;
		mana.gameObject.GetComponent<SimpleAnimation>().enabled = true;
	}
}
