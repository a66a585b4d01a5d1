/// <summary>
/// Touch drags with a sensitivity; Buttons shows on-screen buttons.
/// </summary>
public enum MobileControlType
{
	Touch,
	Buttons
}
