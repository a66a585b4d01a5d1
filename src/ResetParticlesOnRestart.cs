using UnityEngine;
using System.Collections; [RequireComponent(typeof (ParticleSystem))]

public class ResetParticlesOnRestart : LevelElement {
	ParticleSystem particles;

	// Use this for initialization
	void Start () {
		particles = gameObject.GetComponent<ParticleSystem>();
	}

	/// <summary>
	/// Rewinds the particle effect to its start whenever the level restarts.
	/// </summary>
	public override void OnLevelRestarted()
	{
		particles.time = 0.0f;                 
	}

	// Update is called once per frame
	void Update () {
	
	}
}
