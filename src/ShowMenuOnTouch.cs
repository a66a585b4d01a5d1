/*
 * Opens a menu from a tappable 3D item. A tap fires the camera's cameraTrigger, disables every
 * collider under this object's parent so no sibling can be tapped, and waits for the camera
 * animation to finish. It then may show an interstitial ad, messages target, hides itemText and
 * disableOnShow, and shows menuToShow. ExecuteActionAtomic does the same without the wait, ad or
 * message. When the menu closes, CloseMenuHandler reverses these steps and fires the trigger
 * again.
 */
using UnityEngine;
using System.Collections;
using Zenbevan;

public class ShowMenuOnTouch : ActionOnTouch 
{
	public string cameraTrigger;
	public GameObject menuToShow;
	public GameObject itemText;
	public GameObject[] disableOnShow;

	public GameObject target;
	public string messageAtEnd;
	public bool showAd = true;

	public override void ExecuteAction ()
	{
		base.ExecuteAction ();
		Camera.main.GetComponent<Animator>().SetTrigger(cameraTrigger);
		StartCoroutine(WaitAndShowMenu());
		Collider[] allColliders = transform.parent.GetComponentsInChildren<Collider>();
		foreach(Collider col in allColliders)
		{
			col.enabled = false;
		}
	}

	public override void ExecuteActionAtomic ()
	{
		base.ExecuteActionAtomic ();
		Collider[] allColliders = transform.parent.GetComponentsInChildren<Collider>();
		foreach(Collider col in allColliders)
		{
			col.enabled = false;
		}
		Camera.main.GetComponent<Animator>().SetTrigger(cameraTrigger);
		if(itemText != null)
			itemText.SetActive(false);

		ShowMenu();
	}

	IEnumerator WaitAndShowMenu()
	{
		// Skips one frame so the animator has picked up the trigger before the checks run. A
		// normalizedTime of 1 means the new state has played through once.
		yield return null;

		Animator cameraAnimator = Camera.main.GetComponent<Animator>();
		while(cameraAnimator.IsInTransition(0)) yield return null;
		while(cameraAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) yield return null;
		
		if(showAd)
			AdsManager.Instance.ShowInterstitial();
		
		if(target != null)
			target.SendMessage(messageAtEnd);
		
		if(itemText != null)
			itemText.SetActive(false);
		
		if(disableOnShow.Length > 0)
		{
			foreach(GameObject go in disableOnShow)
			{
				go.SetActive(false);
			}
		}

		ShowMenu();
	}

	protected virtual void ShowMenu()
	{
		menuToShow.SetActive(true);
		// Subscribed on each show and removed again in CloseMenuHandler, so each opening gets
		// exactly one close callback.
		menuToShow.GetComponent<BaseMenu>().OnMenuIsClosed += CloseMenuHandler;
	}

	protected void CloseMenuHandler(BaseMenu menu)
	{
		Debug.Log("Closing menu: " + menu.name);
		Collider[] allColliders = transform.parent.GetComponentsInChildren<Collider>();
		foreach(Collider col in allColliders)
		{
			col.enabled = true;
		}
		
		if(itemText != null)
			itemText.SetActive(true);

		if(disableOnShow.Length > 0)
		{
			foreach(GameObject go in disableOnShow)
			{
				go.SetActive(true);
			}
		}
		
		Camera.main.GetComponent<Animator>().SetTrigger(cameraTrigger);

		menu.OnMenuIsClosed -= CloseMenuHandler;
	}
}
