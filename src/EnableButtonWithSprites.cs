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
        // Call base to initialize default stuff
        base.OnAwake();

        // Get sprites
        enableSprite = transform.Find("Enabled");
        disableSprite = transform.Find("Disabled");

        // BaseEnableButton.OnAwake already called UpdateState before the children were found; this
        // call is the one that works.
        UpdateState();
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
