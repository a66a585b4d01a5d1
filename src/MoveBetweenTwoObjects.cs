using UnityEngine;
using System.Collections;

public class MoveBetweenTwoObjects : MonoBehaviour {

	public Transform bat;

	public Transform[] positions;
	int lastDestiny;
	public float secondsTransitioning = 3f;
	// Use this for initialization
	void Start () {
		// Needs at least two positions; the first leg runs from positions[0] to positions[1].
		StartCoroutine(Move(positions[0],positions[1],bat,secondsTransitioning));
		lastDestiny = 1;
	
	}
	
	
		// Update is called once per frame
	void Update () {
	
	}
	
	IEnumerator Move(Transform start, Transform end, Transform moved, float seconds) {
		moved.LookAt(end);
		float accumTime = 0;
		// Progress runs 0..1 over 'seconds' of scaled time, so each leg lasts that long.
		while (accumTime <= 1f) {
			accumTime += Time.deltaTime / seconds;
			moved.position = Vector3.Lerp(start.position,end.position,accumTime);
			yield return null;
		}
		// Wraps to 0 after the last waypoint; with 3 positions the legs run 0→1, 1→2, 2→0, 0→1.
		int next = lastDestiny+1 >= positions.Length? 0 : lastDestiny+1;
		StartCoroutine(Move(end,positions[next],moved,seconds));
		lastDestiny = next;
			
	}
	
}
