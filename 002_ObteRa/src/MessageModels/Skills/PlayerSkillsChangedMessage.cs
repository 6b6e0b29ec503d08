/*
 * Reports one skill, by its id, together with its current level.
 */
namespace ObteRa.MessageModels.Skills;

public class PlayerSkillsChangedMessage
{
    public string SkillId;
    public int CurrentSkillLevel;
}
