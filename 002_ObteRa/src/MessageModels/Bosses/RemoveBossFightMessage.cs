/*
 * Message data naming a boss fight by id, with defeated and despawned flags.
 */
namespace ObteRa.MessageModels.Bosses;

public class RemoveBossFightMessage
{
    public Guid BossFightId;
    public bool Defeated;
    public bool Despawned;
}
