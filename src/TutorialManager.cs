using UnityEngine;
using System.Collections;
[RequireComponent(typeof(AudioSource))]
public class TutorialManager : MonoBehaviour {
	public GameObject[] tutorials;
	public GameObject endScreen;
	public Transform UIParent;
	public Transform TutorialRoot;
	
	// Use this for initialization
	void Start () {
		// The tutorial root is moved under the UI parent at start.
		TutorialRoot.parent = UIParent;
		foreach(GameObject go in tutorials){
			go.SetActive(false);
		}
		endScreen.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void showTutorial(int id){
		// -1 means the end screen instead of a tutorial.
		if (id == -1) {
			StartCoroutine(showEndScreen());
			return;
		}
		foreach(GameObject go in tutorials){
			go.SetActive(false);
		}
		// Pauses the game until a key is pressed.
		tutorials[id].SetActive(true);
		Time.timeScale = 0;
		StartCoroutine(waitForUserInteraction(id));
	}
	
	IEnumerator showEndScreen(){
		foreach(GameObject go in tutorials){
			go.SetActive(false);
		}
		endScreen.SetActive(true);
		// Loops until the level loads after any key or touch.
		while(true){
			if(Input.anyKey || Input.touchCount > 0) {
				Application.LoadLevel("MainMenu");
			}
			yield return null;
		}
	}
	
	IEnumerator waitForUserInteraction(int id){
		bool keepWaiting=true;
		// Also stops waiting if the screen was hidden elsewhere. Only a new key press counts, so a
		// key held when the screen shows does not hide it.
		while(keepWaiting && tutorials[id].activeSelf){
			
			if(Input.anyKeyDown){
				keepWaiting=false;
				hideTutorial();
			}
			yield return null;
		}
		
	}
	
	public void hideTutorial(){
		foreach(GameObject go in tutorials){
			go.SetActive(false);
		}
		// Resumes the game paused by showTutorial.
		Time.timeScale = 1;
	}
}
