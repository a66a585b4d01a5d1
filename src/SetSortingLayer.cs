/*
 * Copies the parent renderer's sorting layer and order onto this renderer every frame, in the
 * editor too, writing only when they differ.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetSortingLayer : MonoBehaviour {

	// Update is called once per frame
	void Update ()
	{
		if(renderer.sortingLayerID != transform.parent.renderer.sortingLayerID)
			renderer.sortingLayerID = transform.parent.renderer.sortingLayerID;
		
		if(renderer.sortingOrder != transform.parent.renderer.sortingOrder)
			renderer.sortingOrder = transform.parent.renderer.sortingOrder;
	}
}
