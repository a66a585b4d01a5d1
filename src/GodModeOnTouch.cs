using UnityEngine;

public class GodModeOnTouch : ActionOnTouch 
{
	/// <summary>
	/// Only calls the empty base action.
	/// </summary>
	public override void ExecuteAction ()
	{
		base.ExecuteAction ();
	}
}
