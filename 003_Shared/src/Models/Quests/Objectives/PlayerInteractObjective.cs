/*
 * Quest objective with a target of one, met by one interaction of the given kind, which the
 * description names by its enum value.
 */
namespace Shared.Models.Quests.Objectives;

public class PlayerInteractObjective(PlayerObjectiveInteractionType interactionType) : QuestObjective(1)
{
    public readonly PlayerObjectiveInteractionType InteractionType = interactionType;

    public override string GetDescription()
    {
        return $"Interact with the {InteractionType}";
    }
}
