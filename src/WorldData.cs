/*
 * Serializable holder for an array of Level entries and nothing else.
 */
using System;

[Serializable]
public class WorldData
{
	public Level[] levels;
}
