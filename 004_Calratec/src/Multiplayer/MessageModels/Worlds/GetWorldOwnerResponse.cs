/*
 * Holds one nullable int, OwnerPlayerId, so the reply may carry no id.
 */
namespace ObteRa.MessageModels.Worlds;

public class GetWorldOwnerResponse
{
    public int? OwnerPlayerId;
}
