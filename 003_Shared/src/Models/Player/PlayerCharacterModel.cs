using Shared.Models.Quests;
using Shared.Models.Skill;

namespace Shared.Models.Player;

/// <summary>
/// A player character as saved and sent between server and client: who it is, its inventories,
/// skills, flags and personal quests.
/// </summary>
public class PlayerCharacterModel
{
    public string Name = string.Empty;
    public DateTime CreatedDateTime;
    public DateTime? LastPlayedDateTime;
    /// <summary>
    /// In seconds.
    /// </summary>
    public double TimePlayed;
    public PlayerAppearanceData Appearance = new();
    public Guid EntityId;
    public CharacterInventoryModel CharacterInventoryModel;
    public Skills Skills = new();
    public Difficulty Difficulty;
    public Dictionary<string, CharacterFlag> Flags = new();
    public Dictionary<string, QuestInstanceModel> ActivePersonalQuest = new();
    public HashSet<string> FinishedPersonalQuests = new();
    public string? CurrentBlessing;
    public bool HadDebugActivated;
}
