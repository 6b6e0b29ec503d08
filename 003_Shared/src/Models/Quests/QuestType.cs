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

    Personal = PlayerCharacter,
}
