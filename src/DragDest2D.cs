/*
 * Tags an object that must carry a Collider2D with a public integer id.
 */
using UnityEngine;

[RequireComponent (typeof (Collider2D))]
public class DragDest2D : MonoBehaviour
{
	public int id;
}
