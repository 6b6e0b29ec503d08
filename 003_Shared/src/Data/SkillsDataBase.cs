/*
 * Keeps skill definitions in a static map keyed by id. AddData turns each skill's name and
 * description into id-based text keys before storing it. Lookups fall back to null or to the
 * shared MissingSkill, and they warn only for an unknown non-null id.
 */
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using Shared.Models.Items;
using Shared.Text;

namespace Shared.Data;

public static class SkillsDataBase
{
    public const string SuffixName = "*skills:name";
    public const string SuffixDescription = "*skills:description";


    public static readonly Dictionary<string, SkillData> DataMap = new Dictionary<string, SkillData>();
    public static readonly SkillData MissingSkill = new SkillData
    {
        Id = "error",
        Name = "Missing skill",
        ExperienceGainFactor = 1
    };


    public static void AddData(List<SkillData> skills)
    {
        foreach (var original in skills)
        {
            SkillData skill = original;
            // Name and description are always overwritten, whatever was loaded: id "mining"
            // becomes "mining*skills:name" and "mining*skills:description".
            skill.Name = skill.Id + SuffixName;
            skill.Description = skill.Id + SuffixDescription;
            // The first skill stored for an id wins, and duplicates are ignored without a warning.
            DataMap.TryAdd(skill.Id, skill);
        }
    }

    public static SkillData? GetSkillOrNull(string? id)
    {
        return id != null && DataMap.TryGetValue(id, out SkillData settings)
            ? settings
            : null;
    }

    public static SkillData GetSkillOrMissing(string? id)
    {
        if (id == null)
            return MissingSkill;

        if (DataMap.TryGetValue(id, out SkillData settings))
            return settings;

        WarningHelper.Warning("Unknown skill: " + id);
        return MissingSkill;
    }

    public static IEnumerable<SkillData> GetAllSkills()
    {
        // Returns the dictionary's live value collection, so it reflects any later AddData calls.
        return DataMap.Values;
    }
}
