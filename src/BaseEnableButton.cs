using UnityEngine;

/// <summary>
/// Button that support enabling/disable actions
/// </summary>
public class BaseEnableButton : BaseButton 
{
    /// <summary>
    /// Determine if this button will launch the action or not
    /// </summary>
	public bool defaultEnabled = true;

    /// <summary>
    /// Flag that manage the current state of the button
    /// </summary>
	protected bool currentEnabled = false;

	/// <summary>
	/// Runs inside BaseButton.Awake, so serialized fields are already loaded.
	/// </summary>
	protected override void OnAwake()
    {
        // Call base to initialize default stuff
        base.OnAwake();

        currentEnabled = defaultEnabled;
        UpdateState();
    }

    /// <summary>
    /// Use this method to changed enable state of the button
    /// </summary>
    /// <param name="state">If is <c>true</c> button is enabled.</param>
    public void SetEnabled(bool state)
    {
        currentEnabled = state;
        UpdateState();
    }

    /// <summary>
    /// Method called when the button is pushed, it will only launch the button
    /// action if button is enabled
    /// </summary>
	protected override void OnPushButton(Vector3 position)
    {
        // A disabled button does not press, scale or set the pressed flag.
        if (currentEnabled)
		{
			base.OnPushButton(position);
		}
        // else do nothing
    }

    /// <summary>
    /// It will only launch the button action if button is enabled; a release still ends a press
    /// (scale back, pressed flag cleared), even if the button was disabled while held
    /// </summary>
    protected override void Execute()
    {
        if (currentEnabled)
			base.Execute();
        // else do nothing
    }

    /// <summary>
    /// Method virtual to update enabling/disabling state of the button (i.e change sprite, color..)
    /// </summary>
    protected virtual void UpdateState()
    {
    }
}
