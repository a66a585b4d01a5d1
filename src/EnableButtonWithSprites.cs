using UnityEngine;

/// <summary>
/// Implementation of a BaseButton to manage enabling mechanism with sprites
/// </summary>
public class EnableButtonWithSprites : BaseEnableButton 
{
    private Transform enableSprite;
    private Transform disableSprite;

	protected override void OnAwake ()
    {
        // Get sprites first: BaseEnableButton.OnAwake calls UpdateState, which uses them.
        enableSprite = transform.Find("Enabled");
        disableSprite = transform.Find("Disabled");

        // Call base to initialize default stuff
        base.OnAwake();
	}

    /// <summary>
    /// Method implemented to change pressing aspect with sprite changing
    /// </summary>
    protected override void UpdateState()
    {
        if (currentEnabled)
        {
            disableSprite.gameObject.SetActive(false);
            enableSprite.gameObject.SetActive(true);
        }
        else
        {
            disableSprite.gameObject.SetActive(true);
            enableSprite.gameObject.SetActive(false);
        }
    }
}
