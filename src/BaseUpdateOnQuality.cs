using UnityEngine;

/// <summary>
/// Base for objects that follow the game's quality setting; UpdateData runs at Start and again
/// from GameManager whenever the quality changes.
/// </summary>
public class BaseUpdateOnQuality : MonoBehaviour
{
	protected AestharQuality lastQualityUsed;

	void Start()
	{
		UpdateData();
	}

	public virtual void UpdateData()
	{
		lastQualityUsed = GameManager.Instance.Settings.quality;
	}
}
