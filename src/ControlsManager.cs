using UnityEngine;

/// <summary>
/// The level's mobile controls: two touch zones or on-screen buttons, both raising movements on
/// the player's GenericControl, and the yellow crystal warning.
/// Touch zones: mountZone tap = jump (jumpJoined / jumpMount, held while the finger is down),
/// slide = attackMount; riderZone tap = split / jumpRider (held), slide down =
/// quickReturnToMount, any other slide = attackRider. Slides count once, when the finger lifts.
/// Buttons send their message to OnButtonPressed and raise their movement pressed.
/// </summary>
public class ControlsManager : MonoBehaviour
{
	public GameObject touchControls;
	public GestureRecognizer mountZone;
	public GestureRecognizer riderZone;

	public GameObject buttonControls;
	public BaseButton mountJumpButton;
	public BaseButton riderJumpButton;
	public BaseButton mountAttackButton;
	public BaseButton riderAttackButton;
	public BaseButton returnButton;
	public BaseButton pauseButton;

	public GameObject yellowWarning;
	public UILabel yellowWarningLabel;

	private GenericControl control;

	void Start()
	{
		control = FindObjectOfType<GenericControl>();

		SetControl(GameManager.Instance.Settings.mobileControl);
		SetSize(GameManager.Instance.Settings.sizeOfButtons);
		SetSensitivity(GameManager.Instance.Settings.sensitivity);

		mountZone.onTouch += OnMountTouch;
		mountZone.onSlide += OnMountSlide;
		riderZone.onTouch += OnRiderTouch;
		riderZone.onSlide += OnRiderSlide;

		foreach (SelectControlMenu menu in FindObjectsOfType<SelectControlMenu>())
		{
			menu.OnControlChosen = OnControlChosen;
		}
	}

	public void SetControl(MobileControlType type)
	{
		touchControls.SetActive(type == MobileControlType.Touch);
		buttonControls.SetActive(type == MobileControlType.Buttons);
	}

	public void SetSize(float size)
	{
		foreach (BaseButton button in buttonControls.GetComponentsInChildren<BaseButton>(true))
		{
			button.transform.parent.localScale = Vector3.one * size;
		}
	}

	public void SetSensitivity(float value)
	{
		mountZone.PixelsThreshold = value;
		riderZone.PixelsThreshold = value;
	}

	public void OnYellowManaTaken(int taken, int total)
	{
		yellowWarning.SetActive(true);
		yellowWarningLabel.text = taken + "/" + total;
	}

	public void ResetYellowWarning()
	{
		yellowWarning.SetActive(false);
	}

	/// <summary>
	/// Drops the touches in progress.
	/// </summary>
	public void ResetControl()
	{
		mountZone.Clear();
		riderZone.Clear();
	}

	/// <summary>
	/// Receives the on-screen buttons' message.
	/// </summary>
	public void OnButtonPressed(BaseButton button)
	{
		if (button == mountJumpButton)
		{
			OnMountTouch(Vector2.zero, true);
		}
		else if (button == riderJumpButton)
		{
			OnRiderTouch(Vector2.zero, true);
		}
		else if (button == mountAttackButton)
		{
			control.RequestMovement(GenericControl.movements.attackMount, true);
		}
		else if (button == riderAttackButton)
		{
			control.RequestMovement(GenericControl.movements.attackRider, true);
		}
		else if (button == returnButton)
		{
			control.RequestMovement(GenericControl.movements.quickReturnToMount, true);
		}
		else if (button == pauseButton)
		{
			control.RequestMovement(GenericControl.movements.pauseMobile, true);
		}
	}

	void OnMountTouch(Vector2 position, bool started)
	{
		control.RequestMovement(GenericControl.movements.jumpJoined, started);
		control.RequestMovement(GenericControl.movements.jumpMount, started);
	}

	void OnMountSlide(Vector2 slideDistance, bool started)
	{
		if (!started)
		{
			control.RequestMovement(GenericControl.movements.attackMount, true);
		}
	}

	void OnRiderTouch(Vector2 position, bool started)
	{
		control.RequestMovement(GenericControl.movements.split, started);
		control.RequestMovement(GenericControl.movements.jumpRider, started);
	}

	void OnRiderSlide(Vector2 slideDistance, bool started)
	{
		if (!started)
		{
			if (slideDistance.y < 0f && Mathf.Abs(slideDistance.y) > Mathf.Abs(slideDistance.x))
			{
				control.RequestMovement(GenericControl.movements.quickReturnToMount, true);
			}
			else
			{
				control.RequestMovement(GenericControl.movements.attackRider, true);
			}
		}
	}

	/// <summary>
	/// Handed on to the select-control menus: applies the chosen type and keeps it in the
	/// settings (setting them back saves).
	/// </summary>
	void OnControlChosen(MobileControlType type)
	{
		SetControl(type);
		var settings = GameManager.Instance.Settings;
		settings.mobileControl = type;
		GameManager.Instance.Settings = settings;
	}
}
