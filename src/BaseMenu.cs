using UnityEngine;

/// <summary>
/// Abstract base class for menu.
/// </summary>
public class BaseMenu : MonoBehaviour
{

	/// <summary>
	/// Go to previous menu (Derived class should implement it)
	/// </summary>
	public virtual void GoBack()
	{
		// DO NOT USE THIS COMPONENT TO DEACTIVATE MENU
		gameObject.SetActive(false);

		// Subscribers hear about it after the menu object is deactivated.
		if (OnMenuIsClosed != null)
			OnMenuIsClosed(this);
	}

	// Definiciones de eventos y delegados
	public delegate void CloseHandlerDelegate(BaseMenu menu);
	/// <summary>
	/// Public field, so any caller can replace or clear the whole list.
	/// </summary>
	public CloseHandlerDelegate OnMenuIsClosed;
}
