/*
 * Skill id strings, each prefixed "skill:", plus numeric limits for base experience, skill level
 * and favour tier.
 */
namespace Shared.Helpers;

public static class CharacterSkillsHelper
{
    public const string Crossbows = "skill:crossbows";
    public const string Swords = "skill:swords";
    public const string Shields = "skill:shields";
    public const string Spears = "skill:spears";
    public const string Woodcutting = "skill:woodcutting";
    public const string Mining = "skill:mining";
    public const string Construction = "skill:construction";
    public const string Throwing = "skill:throwing";
    public const string Unarmed = "skill:unarmed";
    /// <summary>
    /// The Scrolls constant holds "skill:tomes", not "skill:scrolls", so search by the string value
    /// when tracing this skill.
    /// </summary>
    public const string Scrolls = "skill:tomes";
    public const string Daggers = "skill:daggers";
    public const string Sledgehammers = "skill:sledgehammers";
    public const string Bows = "skill:bows";
    
    /// <summary>
    /// A float, unlike the integer level and tier caps below.
    /// </summary>
    public const float DefaultBaseExperienceRequirement = 100;
    public const int MaxSkillLevel = 100;
    
    public const int MaxFavourTier = 4;
}
