/*
 * Holds a float change in experience and an integer change in levels.
 */
namespace ObteRa.MessageModels.Gods.Worship;

public class GodProgressionDelta
{
	public float DeltaExperience;
	public int DeltaLevels;
}
