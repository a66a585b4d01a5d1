using UnityEngine;

/// <summary>
/// Options widget for the size of the on-screen buttons; shows the translated size name.
/// </summary>
public class ButtonsSize : MonoBehaviour
{
	/// <summary>
	/// Scale of the buttons, 1 is the normal size.
	/// </summary>
	public float sizeValue = 1f;
	public UILabel label;

	public void UpdateSize()
	{
		string id = "BUTTONS_NORMAL";
		if (sizeValue < 1f)
		{
			id = "BUTTONS_SMALL";
		}
		else if (sizeValue > 1f)
		{
			id = "BUTTONS_BIG";
		}
		label.text = LanguageManager.Singleton.GetText(id);
	}
}
