/*
 * Targets an entity by Guid with a SpacVfxId string.
 */
namespace ObteRa.MessageModels;

public class PlayVfxOnEntityMessage
{
    public Guid EntityId;
    public string SpacVfxId;
}
