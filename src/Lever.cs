/*
 * One-shot switch. The first collider from activeByLayers to enter plays a sound and fires every
 * configured message and animator trigger. Later entries do nothing until the level restarts; then
 * the restart lists run and the lever can fire again.
 */
using UnityEngine;

public class Lever : LevelElement
{
	[System.Serializable]
	public class MessageData
	{
		public GameObject target;
		public string message;
	}
	
	[System.Serializable]
	public class TriggerData
	{
		public Animator target;
		public string triggerName;
	}
	
	
	public LayerMask activeByLayers;
	public AudioClip soundOnActivation;
	
	private bool activated = false;
	
	public MessageData[] messages;
	public TriggerData[] triggers;

	public MessageData[] messagesOnRestart;
	public TriggerData[] triggersOnRestart;
	
	void OnTriggerEnter(Collider col)
	{
		Debug.Log("OnTriggerEnter: " + col.name);
		// Turns the layer into its mask bit, so layer 8 becomes 256, and tests that bit against
		// the mask.
		int layerBit = 1 << col.gameObject.layer;
		if ((activeByLayers.value & layerBit) != 0)
		{
			if (!activated)
			{
				activated = true;
				GameManager.Instance.SoundSystem.PlayFX(audio,soundOnActivation,true);
				foreach (MessageData d in messages)
				{
					d.target.SendMessage(d.message);
				}
				foreach (TriggerData d in triggers)
				{
					d.target.SetTrigger(d.triggerName);
				}
			}
		}
	}

	override public void OnLevelRestarted()
	{
		base.OnLevelRestarted();
		// A lever that was never touched sends nothing on restart.
		if (activated)
		{
			activated = false;
			
			foreach (MessageData d in messagesOnRestart)
			{
				d.target.SendMessage(d.message);
			}
			foreach (TriggerData d in triggersOnRestart)
			{
				d.target.SetTrigger(d.triggerName);
			}
		}
	}
}
