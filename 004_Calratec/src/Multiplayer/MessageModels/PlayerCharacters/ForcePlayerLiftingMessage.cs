/*
 * Pairs a character's Guid with a second Guid, CarryingId.
 */
namespace ObteRa.MessageModels.PlayerCharacters;

public class ForcePlayerLiftingMessage
{
    public Guid CharacterId;
    public Guid CarryingId;
}
