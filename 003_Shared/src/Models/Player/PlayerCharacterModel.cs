using Microsoft.Xna.Framework;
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
    /// <summary>
    /// Where the character is while it plays: its player id in the session, its world, and its
    /// position and facing there.
    /// </summary>
    public int PlayerId;
    public Guid WorldId;
    public Vector3 Position;
    public float Direction;
    public CharacterInventoryModel CharacterInventoryModel;
    public Skills Skills = new();
    public Difficulty Difficulty;
    public Dictionary<string, CharacterFlag> Flags = new();
    public Dictionary<string, QuestInstanceModel> ActivePersonalQuest = new();
    public HashSet<string> FinishedPersonalQuests = new();
    public string? CurrentBlessing;
    public bool HadDebugActivated;
}
