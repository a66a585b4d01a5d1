/*
 * Sets up the 3D main menu. Start resets timeScale to 1, then takes one of two paths. If
 * GameManager's ShouldGoToSelectLevel flag is set, it skips the logo and opens the level map at
 * once, clearing the flag. Otherwise it disables every collider under buttons3DParent until
 * ActivateMenu3D re-enables them. ReloadLanguage refreshes every TextMeshProTranslate in the
 * scene.
 */
using UnityEngine;

public class MainMenu3D : MonoBehaviour 
{
	public ActionOnTouch showMap;
	public GameObject logo;
	public GameObject buttons3DParent;
	public AudioSource music;

	void Start () 
	{
		// Time.timeScale carries over between scene loads, and TutorialManager sets it to 0 while
		// a tutorial is shown.
		Time.timeScale = 1.0f;
		if(Singleton<GameManager>.Instance.ShouldGoToSelectLevel)
		{
			logo.SetActive(false);
			Singleton<GameManager>.Instance.SoundSystem.PlayMusic(music, music.clip, 0f, music.volume, true);
			showMap.ExecuteActionAtomic();
			Singleton<GameManager>.Instance.ShouldGoToSelectLevel = false;
		}
		else
		{
			Collider[] allColliders = buttons3DParent.GetComponentsInChildren<Collider>();
			foreach(Collider col in allColliders)
			{
				col.enabled = false;
			}
		}
	}

	public void ActivateMenu3D()
	{
		Collider[] allColliders = buttons3DParent.GetComponentsInChildren<Collider>();
		foreach(Collider col in allColliders)
		{
			col.enabled = true;
		}
	}

	public void ReloadLanguage()
	{
		TextMeshProTranslate[] texts = FindObjectsOfType<TextMeshProTranslate>();

		foreach(TextMeshProTranslate txt in texts)
		{
			txt.UpdateData();
		}
	}
}
