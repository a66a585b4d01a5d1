/*
 * Drives touch dragging of the Draggable2D children under this object. Each frame every touch is
 * mapped to world space. While idle, a touch in its Began phase picks the overlapping draggable
 * with the highest sprite sorting order. While dragging, touches move that object until one ends
 * or is cancelled. OnStartDrag, UpdateDrag and OnStopDrag share the dragged object and the last
 * touch point, and raise the start and end events.
 */
using UnityEngine;

public class DragManager2D : MonoBehaviour {
	public delegate void DragHandler (Draggable2D src);
	public event DragHandler OnDragStarted;
	public event DragHandler OnDragEnded;
	
	private Draggable2D[] draggables;
	private Draggable2D draggedObject;
	private bool dragging = false;
	private Vector2 dragCenter = Vector2.zero;
	
	// Use this for initialization
	void Start ()
	{
		// Collected once, so draggables added under this object after Start are never picked.
		draggables = transform.GetComponentsInChildren<Draggable2D>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		foreach(Touch t in Input.touches)
		{
			Vector3 pos = Camera.main.ScreenToWorldPoint(t.position);
			Vector2 pos2D = new Vector2(pos.x, pos.y);
			
			//If we are dragging
			if(dragging)
			{
				if(t.phase == TouchPhase.Canceled || t.phase == TouchPhase.Ended)
				{
					if(dragging)
					{
						OnStopDrag(pos2D);
					}
				}
				else		//we are still in it
				{
					UpdateDrag(pos2D);
				}
			}
			else		//We are not dragging
			{
				Draggable2D selected = null;
				
				foreach(Draggable2D dg in draggables)
				{
					if(dg.collider2D.OverlapPoint(pos2D) && dg.IsDraggable)
					{
						if(selected == null || selected.GetComponent<SpriteRenderer>().sortingOrder < dg.GetComponent<SpriteRenderer>().sortingOrder)
						{
							selected = dg;
						}
					}
				}
				
				//selected is the topmost draggable2d under the touch
				if(t.phase == TouchPhase.Began && selected)
				{
					OnStartDrag(pos2D, selected);
				}
			}
		}
	}

	public void OnStartDrag(Vector2 touchPos, Draggable2D obj)
	{
		draggedObject = obj;
		dragCenter = touchPos;
		dragging = true;
		
		draggedObject.OnStartDrag(dragCenter);

		if(OnDragStarted != null) 
		{
			OnDragStarted(draggedObject);
		}
	}
		
	public void OnStopDrag(Vector2 touchPos)
	{
		if(OnDragEnded != null) 
		{
			OnDragEnded(draggedObject);
		}
		
		draggedObject.OnStopDrag(dragCenter);
		draggedObject = null;

		dragging = false;
	}
	
	public void UpdateDrag(Vector2 touchPos)
	{
		// Delta from the last point: last (1,1) and touch (3,2) give (2,1), which moves the object
		// by (2,1) and makes (3,2) the new last point.
		Vector2 distance = touchPos - dragCenter;
		
		dragCenter += distance;

		draggedObject.transform.position += new Vector3(distance.x, distance.y, 0f);

		draggedObject.UpdateDrag(distance);
	}
}
