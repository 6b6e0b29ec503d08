/*
 * Response data carrying a storage model and an optional building id.
 */
using ObteRa.Models;

namespace ObteRa.MessageModels.InternalResourceStorage;

public class GetInternalResourceStorageResponse
{
    public Guid? BuildingId;
    public InternalResourceStorageModel Model;
}
