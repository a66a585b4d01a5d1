using System;

/// <summary>
/// Player settings; a struct, so OptionsMenu edits a copy and writes it back to GameManager.
/// </summary>
[Serializable]
public struct Settings
{
	public LanguageManager.Languages language;
	public bool effects;
	public bool music;
	public float sensitivity;
	public float sizeOfButtons;
	public MobileControlType mobileControl;
	public AestharQuality quality;
}
