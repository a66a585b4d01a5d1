/*
 * Resolves a TextMeshPro target in Awake from the reference, this object or its children, throwing
 * if none is found. Start then sets its text from LanguageManager once, and UpdateData reapplies
 * it on demand.
 */
using UnityEngine;

using TMPro;
public class TextMeshProTranslate : MonoBehaviour
{
	public string textId;
	public TextMeshPro target;
	
	void Awake()
	{
		if(target == null)
		{
			target = transform.GetComponent<TextMeshPro>();
			
			if(target == null)
			{
				target = transform.GetComponentInChildren<TextMeshPro>();
				if(target == null)
				throw new UnityException("Error. TextMeshProTranslate must have a textmesh in its hierarchy or a correct reference");
			}
		}
	}
	void Start()
	{
		UpdateData();
	}
	
	public void UpdateData()
	{
		target.text = LanguageManager.Singleton.GetText(textId);
	}
}
