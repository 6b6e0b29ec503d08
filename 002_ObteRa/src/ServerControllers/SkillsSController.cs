using Shared.Models.Player;
using Shared.Models.Skill;

namespace ObteRa.ServerControllers;

/// <summary>
/// A character's skills as the server keeps them. A client levels its player's skills as it
/// earns experience and tells the server the new level; the server raises the skill level by
/// level as the client did, and each level adds its experience to the character's total, of which
/// each next favour threshold gives a favour point.
/// </summary>
public static class SkillsSController
{
    public const int MaxSkillLevel = 100;

    /// <summary>
    /// False, and nothing changes, when the level is not above the skill's or is past the cap.
    /// </summary>
    public static bool IncreaseSkillLevel(PlayerCharacterModel character, string skillId, int newLevel)
    {
        if (!character.Skills.CharacterSkills.TryGetValue(skillId, out var skill))
        {
            skill = new CharacterSkill(skillId);
            character.Skills.CharacterSkills[skillId] = skill;
        }

        if (newLevel <= skill.Level || newLevel > MaxSkillLevel)
        {
            return false;
        }

        while (skill.Level < newLevel)
        {
            character.Skills.TotalExperience += skill.ExperienceRequiredToLevelUp;
            float requiredForFavour = character.Skills.ExperienceRequiredForNextFavour;
            if (character.Skills.TotalExperience >= requiredForFavour)
            {
                character.Skills.CurrentFavourPoints += 1;
                character.Skills.FavourLevel += 1;
                character.Skills.TotalExperience -= requiredForFavour;
            }

            skill.Level += 1;
        }

        return true;
    }
}
