/*
 * Targets an entity by Guid with a nullable event name and a vfx id.
 */
namespace ObteRa.MessageModels;

public class PlaySfxVfxOnEntityMessage
{
    public Guid EntityId;
    public string? FmodEventName;
    public string SpacVfxId;
}
