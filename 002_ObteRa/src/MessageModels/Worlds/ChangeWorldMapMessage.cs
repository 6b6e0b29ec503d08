/*
 * Gives a world, named by its Guid, a new map, named by a string.
 */
namespace ObteRa.MessageModels.Worlds;

public class ChangeWorldMapMessage
{
    public Guid WorldId;
    public string NewMapName;
}
