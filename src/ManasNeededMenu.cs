/*
 * Fills the label with the localized MANAS_NEEDED_1P format string, with manasNeeded as its first
 * argument.
 */
using UnityEngine;

public class ManasNeededMenu : MonoBehaviour 
{
	public UILabel text;

	public void Configure(int manasNeeded)
	{
		text.text = string.Format(LanguageManager.Singleton.GetText("MANAS_NEEDED_1P"), manasNeeded);
	}
}
