/*
 * Holds per-object drag state for the drag manager. IsDraggable gates selection, and the start and
 * stop hooks swap the object's own sprite for an optional alternate object while it is dragged.
 */
using UnityEngine;

[RequireComponent (typeof (Collider2D))]
public class Draggable2D : MonoBehaviour
{
	public int id;
	public GameObject spriteOnDrag;
	private bool draggable = true;
	
	public void OnStartDrag(Vector2 touchPos)
	{
		if(spriteOnDrag != null)
		{
			GetComponent<SpriteRenderer>().enabled = false;
			spriteOnDrag.SetActive(true);
		}
	}
	
	public void UpdateDrag(Vector2 distance)
	{

	}
	
	public void OnStopDrag(Vector2 touchPos)
	{
		if(spriteOnDrag != null)
		{
			GetComponent<SpriteRenderer>().enabled = true;
			spriteOnDrag.SetActive(false);
		}
	}
	
	public bool IsDraggable
	{
		get{ return draggable; }
		set{ draggable = value; }
	}
}
