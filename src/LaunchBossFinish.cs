using UnityEngine;

/// <summary>
/// Has no behaviour; any effect comes from its presence in a scene.
/// </summary>
public class LaunchBossFinish : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	    
	}
	
	// Update is called once per frame
	void Update ()
	{
	    
	}
}
