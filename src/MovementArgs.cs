using System;

/// <summary>
/// A movement raised by a control: which one, and whether its input was pressed (true) or
/// released (false).
/// </summary>
public class MovementArgs : EventArgs
{
	public GenericControl.movements Movement { get; private set; }
	public bool Activated { get; private set; }

	public MovementArgs(GenericControl.movements movement, bool activated)
	{
		Movement = movement;
		Activated = activated;
	}
}
