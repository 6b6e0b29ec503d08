/*
 * Request data naming a building and a bucket entity.
 */
namespace ObteRa.MessageModels.Buildings;

public class GetBucketDepositResourceStorageEndpointRequest
{
    public Guid BuildingId;
    public Guid BucketEntityId;
}
