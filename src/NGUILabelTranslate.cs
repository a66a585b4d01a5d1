/*
 * Fills a UILabel with the text LanguageManager returns for textId. The label comes from the
 * reference, this object or its children, and is refreshed on enable and on every language change
 * event it subscribes to in Start.
 */
using UnityEngine;

public class NGUILabelTranslate : MonoBehaviour
{
	public string textId;
	public UILabel target;
	// Use this for initialization
	void Start ()
	{
		if(target == null)
		{
			target = transform.GetComponent<UILabel>();
			
			if(target == null)
			{
				target = transform.GetComponentInChildren<UILabel>();
				if(target == null)
				throw new UnityException("Error. TextMeshTranslate must have a textmesh in its hierarchy or a correct reference");
			}
		}
		
		Reload();
		LanguageManager.Singleton.OnLanguageChanges += OnLanguageChange;
		
	}
	
	void OnEnable()
	{	
		Reload();
	}
	
	public void OnLanguageChange(LanguageManager.Languages newlang)
	{
		Reload();
	}
		
	void Reload()
	{
		// OnEnable runs before Start, when target may still be unresolved, hence the null check.
		if(target != null)
		{	
			Debug.Log("Translating: " + name + " to: " + LanguageManager.Singleton.CurrentLanguage);
			target.text = LanguageManager.Singleton.GetText(textId);
		}
	}
}
