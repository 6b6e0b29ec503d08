using System;
using System.Diagnostics.CodeAnalysis;
using DorleZa.Shared.Serialization.Attributes;
using Shared.Data;
using Shared.Text;

namespace Shared.Models.Skill;

public class CharacterSkill
{
    [Unmanaged]
    private SkillData? _skillData = null;

    /// <summary>
    /// This value determines it should be easier or harder to go through skill levels
    /// </summary>
    public const float LevelExperienceExponential = 1.1f;
    public int Level;
    public float CurrentExperience;
    public readonly string SkillId;

    /// <summary>
    /// 100 * 1.1^Level, e.g. level 0 needs 100 and level 10 needs about 259.
    /// </summary>
    private double RoughExperienceRequiredToLevelUp => 100f * MathF.Pow(LevelExperienceExponential, Level);

    /// <summary>
    /// This is the experience points required in order to level up this skill
    /// Rounded, because of the imprecision of floats
    /// </summary>
    public float ExperienceRequiredToLevelUp => (float)Math.Round(RoughExperienceRequiredToLevelUp);

    public string Name
    {
        get
        {
            // Lazy reload for instances whose _skillData was never set, for example after
            // deserialization skipped the constructor.
            if (!_skillData.HasValue) SetupSkillData();
            return _skillData!.Value.Name.GetTranslation();
        }
    }
    public StringId NameStringId
    {
        get
        {
            if (!_skillData.HasValue) SetupSkillData();
            return _skillData!.Value.Name;
        }
    }
    public string Description
    {
        get
        {
            if (!_skillData.HasValue) SetupSkillData();
            return _skillData!.Value.Description.GetTranslation();
        }
    }
    public float CurrentValue
    {
        get
        {
            if (!_skillData.HasValue) SetupSkillData();
            // The skill's value scales linearly with level: full value at level 100, half at level
            // 50.
            return _skillData!.Value.Value * (Level / 100f);
        }
    }
    /// <summary>
    /// This value alters how fast an associated skill will level up
    /// </summary>
    public float ExperienceGainFactor
    {
        get
        {
            if (!_skillData.HasValue) SetupSkillData();
            return _skillData!.Value.ExperienceGainFactor;
        }
    }

    [MemberNotNull(nameof(_skillData))]
    private void SetupSkillData()
    {
        _skillData = SkillsDataBase.GetSkillOrMissing(SkillId);
    }

    public CharacterSkill(string skillId)
    {
        SkillId = skillId;
        Level = 0;
        CurrentExperience = 0f;
        SetupSkillData();
    }

    public float ExperienceRequiredToLevelUpAtLevel(int level)
    {
        // Same formula as ExperienceRequiredToLevelUp, but for any level rather than the current
        // one.
        return (float)Math.Round(100 * MathF.Pow(LevelExperienceExponential, level));
    }
}
