/*
 * Response data naming the furniture, with optional storage update messages.
 */
using ObteRa.MessageModels.InternalResourceStorage;

namespace ObteRa.MessageModels.Jobs;

public class GetTryCraftFurnitureResponse
{
    public string FurnitureId;
    public List<UpdateInternalResourceStorageChangedMessage>? StorageUpdates;
}
