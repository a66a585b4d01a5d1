using UnityEngine;

/// <summary>
/// Implementation of a BaseButton to manage enabling mechanism with colors
/// </summary>
public class EnableButtonWithColors : BaseEnableButton 
{
	public Color enableColor = Color.white;
	public Color disableColor = Color.gray;

    /// <summary>
    /// Method implemented to change pressing aspect with color changing
    /// </summary>
    protected override void UpdateState()
    {
        // Change each sprite in button to current color
        SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sprite in sprites)
        {
            // Every child sprite takes the same color; colors set per sprite are overwritten.
            sprite.color = currentEnabled ? enableColor : disableColor;
        }

        // Change each text in button to current color
        TextMesh[] texts = GetComponentsInChildren<TextMesh>();
        foreach (TextMesh text in texts)
        {
            text.color = currentEnabled ? enableColor : disableColor;
        }
    }

}
