/*
 * Tracks one god's worship points, experience and level, and reads the experience each level needs
 * from a fixed table.
 */
namespace Shared.Models.Gods;

public class GodProgression
{
    public readonly string GodId;
    public int TotalWorshipPoints;
    public float CurrentExperience;
    public int Level;

    /// <summary>
    /// Indexes the table by currentLevel, so level 3 needs 1100. At MaxLevel (20) or above it
    /// returns float.MaxValue, so no amount of experience reaches a further level. A negative level
    /// throws an index exception.
    /// </summary>
    public float ExperienceRequiredToLevelUp(int currentLevel)
    {
        if (currentLevel >= MaxLevel)
        {
            return float.MaxValue;
        }

        return ExpRequiredForNextLevel[currentLevel];
    }

    public GodProgression(string godId)
    {
        GodId = godId;
    }

    private const float BaseExperienceRequirement = 150;
    private const float ExpCurvePowIncrease = 1.58f;
    public const int MaxLevel = 20;

    /// <summary>
    /// Has twenty entries for levels 0 to 19, matching MaxLevel. Entry i is the experience needed
    /// to go from level i to level i+1.
    /// </summary>
    private static float[] ExpRequiredForNextLevel =
        // 0     1      2      3     4     5     6      7      8      9      10     11      12      13      14      15      16      17      18     19
        { 20, 100, 600, 1100, 2000, 3100, 6800, 13000, 24000, 30000, 35000, 48000, 90000, 160000, 250000, 300000, 330000, 700000, 1000000, 3000000 };

    private double RoughExperienceRequiredToLevelUp => BaseExperienceRequirement * Math.Pow(ExpCurvePowIncrease, Level);
}
