using UnityEngine;

public class GodModeOnTouch : ActionOnTouch 
{
	/// <summary>
	/// Toggles GameManager.GodMode, which LevelSelectionMenu reads.
	/// </summary>
	public override void ExecuteAction ()
	{
		base.ExecuteAction ();
		Singleton<GameManager>.Instance.GodMode = !Singleton<GameManager>.Instance.GodMode;
	}
}
