using System;

/// <summary>
/// What GameManager writes to its XML file: the settings and every world's levels (only locked,
/// played and score are read back).
/// </summary>
[Serializable]
public class SaveGame
{
	public Settings settings;
	public WorldData[] worlds;
}
