// ReSharper disable once CheckNamespace
namespace Shared.Models.Quests;

/// <summary>
/// PlayerCharacter is the zero value and the default for an unset type.
/// </summary>
public enum QuestType
{
    PlayerCharacter,
    World,
    Npc,
    CitizenGenerated,

    StoryWorld,

    // The same kinds under the names that the client and server use: a world quest is turned in at
    // an altar (WorldNpc); NPC quests may be held as personal or as world quests (WorldDirectOrRemote),
    // as may a quest that a cheat finishes.
    Personal = PlayerCharacter,
    Milestone = PlayerCharacter,
    Regular = World,
    WorldNpc = World,
    WorldDirectOrRemote = Npc,
    WorldQuest = Npc,
    NPCQuest = Npc,
    Mixed = Npc,
    Ritual = Npc,
    Cheat = Npc,
    Citizen = CitizenGenerated,
    CitizenQuest = CitizenGenerated,
    Story = CitizenGenerated,
}
