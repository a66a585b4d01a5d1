/*
 * Variant that also configures menuToShow's OptionsMenu in main-menu mode. On close it runs the
 * base close handling, drops its own subscription, and reloads the translated 3D texts so a
 * language change shows at once.
 */
using UnityEngine;

public class ShowOptionsOnTouch : ShowMenuOnTouch 
{
	protected override void ShowMenu ()
	{
		menuToShow.SetActive(true);
		menuToShow.GetComponent<BaseMenu>().OnMenuIsClosed += OnOptionsClosed;
		menuToShow.GetComponent<OptionsMenu>().Configure(true, null);
	}

	protected void OnOptionsClosed(BaseMenu src)
	{
		CloseMenuHandler(src);
		menuToShow.GetComponent<BaseMenu>().OnMenuIsClosed -= OnOptionsClosed;

		GameObject.FindObjectOfType<MainMenu3D>().ReloadLanguage();
	}
}
