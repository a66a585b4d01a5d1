/*
 * Sets the renderer's material to the entry for the quality level last used.
 */
using UnityEngine;

public class MaterialOnQuality : BaseUpdateOnQuality {

	public Material[] materialPerQuality;

	override public void UpdateData()
	{
		base.UpdateData();
		renderer.material = materialPerQuality[(int)lastQualityUsed];
	}
}
