/*
 * Request data naming a building and the storage type to fetch.
 */
using ObteRa.Models;

namespace ObteRa.MessageModels.InternalResourceStorage;

public class GetInternalResourceStorageForBuildingMessage
{
    public Guid BuildingId;
    public IOStorageType Type;
}
