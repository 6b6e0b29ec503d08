using Shared.Text;

namespace Shared.Data;

/// <summary>
/// Id and Name must be set whenever the struct is created.
/// </summary>
public struct SkillData
{
    public required string Id;

    public required StringId Name;

    public StringId Description;

    /// <summary>
    /// Experience multiplier
    /// </summary>
    public float Value;

    /// <summary>
    /// How much XP will be awarded for success,
    /// by multiplying the <see cref="StaticRecipeModel.Experience"/> to this value. 
    /// </summary>
    public float ExperienceGainFactor;

    public string Icon;
}
