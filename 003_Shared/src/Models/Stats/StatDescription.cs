using System.Text.Json.Serialization;
using Shared.Text;

namespace Shared.Models.Stats;

/// <summary>
/// Struct with required members: creating one without DefaultValue and IsPercentage does not
/// compile.
/// </summary>
public struct StatDescription
{
    public string Id;
    /// <summary>
    /// Name needs to be included as id in the localization mod.
    /// Format every stat as percentage by adding 'P' to it: {0:P0}
    /// </summary>
    public StringId Name;
    /// <summary>
    /// Sprite ID.
    /// </summary>
    public string Icon;
    /// <summary>
    /// Description needs to be included as id in the localization mod.
    /// Let nothing in localization if no description is needed. Don't use NO_DESCRIPTION_**
    /// </summary>
    public StringId Description;
    /// <summary>
    /// Display is shown in status panel.
    /// </summary>
    public StatFlags Flags;
    /// <summary>
    /// Format as percentage by adding 'P' to it. E.g.: "{0:P0}"
    /// </summary>
    public string StringFormat;

    /// <summary>
    /// Both bounds default to zero when unset, so a description that sets neither ends with an
    /// equal minimum and maximum.
    /// </summary>
    public float MaxValue;
    public float MinValue;
    public required float DefaultValue;
    public required bool IsPercentage;
    /// <summary>
    /// If it's a negative stat, a positive value in the stats panel will denote a negative effect. The color of it will be red.
    /// </summary>
    public bool IsNegativeStat;
    
    /// <summary>
    /// Type of stat to be created.
    /// </summary>
    public StatType StatType;
}

/// <summary>
/// The bits give the stages named in the summaries; All is 0b11111, which is 31.
/// </summary>
[Flags]
public enum StatFlags
{
    /// <summary>
    /// Calculated first when the stat calculation happens.
    /// </summary>
    Additive = 0b1,
    /// <summary>
    /// Calculated second when the stat calculation happens.
    /// </summary>
    AdditiveMultiplier = 0b10,
    /// <summary>
    /// Calculated third when the stat calculation happens. Only used to calculate extra stats.
    /// </summary>
    BaseMultiplier = 0b100,
    /// <summary>
    /// Calculated fourth when the stat calculation happens. Used to calculate extra stats. Uses the value from bonus multiplied by the additive multiplier.
    /// </summary>
    BonusMultiplier = 0b1000,
    /// <summary>
    /// Calculated fifth when the stat calculation happens. Normal multiplier, not used to any extra stats but to its own value.
    /// </summary>
    Multiplier = 0b10000,
    
    /// <summary>
    /// All covers exactly the five defined stages, so a new stage must be added here too.
    /// </summary>
    All = Additive | AdditiveMultiplier | BaseMultiplier | BonusMultiplier | Multiplier,
}
