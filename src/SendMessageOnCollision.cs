/*
 * Forwards physics trigger and collision events to configured targets through SendMessage. Each of
 * the six callbacks checks the other object's layer against colliderLayer. If it matches, the
 * callback walks its own MessageData array and sends each entry's message to that entry's target,
 * optionally with the other collider as the argument.
 */
using UnityEngine;

public class SendMessageOnCollision : MonoBehaviour 
{
	public LayerMask colliderLayer;

	[System.Serializable]
	public class MessageData
	{
		public GameObject target;
		public string message;
		/// <summary>
		/// When true, the other Collider is passed as the message argument, so the receiving method
		/// must accept a Collider.
		/// </summary>
		public bool sendCollider;
	}

	public MessageData[] messageOnTriggerEnter;
	public MessageData[] messageOnTriggerStay;
	public MessageData[] messageOnTriggerExit;

	public MessageData[] messageOnCollisionEnter;
	public MessageData[] messageOnCollisionStay;
	public MessageData[] messageOnCollisionExit;

	public void OnTriggerEnter(Collider col)
	{
		// A layer test such as layer 4 gives 1 << 4 = 16. With colliderLayer.value = 20 (layers 2
		// and 4), 16 & 20 = 16, which is nonzero, so the event passes.
		int layerBit = 1 << col.gameObject.layer;
		if((layerBit & colliderLayer.value) != 0) //10000 & 100 != 0
		{
			SendMessageData(messageOnTriggerEnter, col);
		}
	}

	public void OnTriggerStay(Collider col)
	{
		int layerBit = 1 << col.gameObject.layer;
		if((layerBit & colliderLayer.value) != 0)
		{
			SendMessageData(messageOnTriggerStay, col);
		}
	}

	public void OnTriggerExit(Collider col)
	{
		int layerBit = 1 << col.gameObject.layer;
		if((layerBit & colliderLayer.value) != 0)
		{
			SendMessageData(messageOnTriggerExit, col);
		}
	}

	public void OnCollisionEnter(Collision col)
	{
		int layerBit = 1 << col.gameObject.layer;
		// Collision.gameObject is the other object, so the filter matches the trigger callbacks'
		// use of the other collider's layer.
		if((layerBit & colliderLayer.value) != 0)
		{
			SendMessageData(messageOnCollisionEnter, col.collider);
		}
	}

	public void OnCollisionStay(Collision col)
	{
		int layerBit = 1 << col.gameObject.layer;
		if((layerBit & colliderLayer.value) != 0)
		{
			SendMessageData(messageOnCollisionStay, col.collider);
		}
	}

	public void OnCollisionExit(Collision col)
	{
		int layerBit = 1 << col.gameObject.layer;
		if((layerBit & colliderLayer.value) != 0)
		{
			SendMessageData(messageOnCollisionExit, col.collider);
		}
	}

	void SendMessageData(MessageData[] mds, Collider col)
	{
		// The log line reads md.target.name before any check, so every entry needs a target.
		// Entries whose target is inactive or whose message is empty are then skipped.
		foreach(MessageData md in mds)
		{
			Debug.Log("Sending message (" + md.message+") to "+ md.target.name + " due to collision of: " + col.name);
			if(md.target.gameObject.activeSelf && string.IsNullOrEmpty(md.message) == false)
			{
				if(md.sendCollider)
				{
					// SendMessage requires a receiver by default, so a target without a matching
					// method logs an error.
					md.target.SendMessage(md.message, col);
				}
				else
				{
					md.target.SendMessage(md.message);
				}
			}
		}
	}
}
