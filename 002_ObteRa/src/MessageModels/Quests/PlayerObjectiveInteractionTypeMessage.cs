/*
 * Wraps one PlayerObjectiveInteractionType value so it can be sent on its own.
 */
using Shared.Models.Quests.Objectives;

namespace ObteRa.MessageModels.Quests;

public class PlayerObjectiveInteractionTypeMessage
{
    public PlayerObjectiveInteractionType Type;
}
