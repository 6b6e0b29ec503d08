/*
 * Names, by its Guid, the world to remove.
 */
namespace ObteRa.MessageModels.Worlds;

public class RemoveWorldMessage
{
    public Guid WorldId;
}
