using UnityEngine;

/// <summary>
/// Idle animation: turns the object a little every frame.
/// </summary>
public class SimpleAnimation : MonoBehaviour
{
	/// <summary>
	/// Degrees per second around each axis.
	/// </summary>
	public Vector3 rotationSpeed = new Vector3(0f, 90f, 0f);

	void Update()
	{
		transform.Rotate(rotationSpeed * Time.deltaTime);
	}
}
