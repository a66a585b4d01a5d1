/// <summary>
/// The game's own quality setting; the upper-cased names are translation keys and the values
/// index MaterialOnQuality's materials.
/// </summary>
public enum AestharQuality
{
	Low,
	High
}
