using UnityEngine;

public class ShowScreen : MonoBehaviour {
	public int screen;
	TutorialManager manager;
	/// <summary>
	/// The tutorial screen shows only the first time a trigger is entered.
	/// </summary>
	bool shown;
	
	// Use this for initialization
	void Start () {
		manager = FindObjectOfType<TutorialManager>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(){
		if(!shown){
			shown=true;
			manager.showTutorial(screen);
		}
	}
}
