/*
 * Each time the component is enabled it resolves a TextMesh target and sets its text from
 * LanguageManager for textId; the lookup runs only once, since the result is kept.
 */
using UnityEngine;

public class TextMeshTranslate : MonoBehaviour
{
	public string textId;
	public TextMesh target;
	
	void OnEnable()
	{
		if(target == null)
		{
			target = transform.GetComponent<TextMesh>();
			
			if(target == null)
			{
				target = transform.GetComponentInChildren<TextMesh>();
				if(target == null)
				throw new UnityException("Error. TextMeshTranslate must have a textmesh in its hierarchy or a correct reference");
			}
		}
		
		target.text = LanguageManager.Singleton.GetText(textId);
	}
}
