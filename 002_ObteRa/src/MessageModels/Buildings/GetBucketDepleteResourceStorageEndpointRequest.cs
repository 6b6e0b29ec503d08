/*
 * Request data naming a building, a bucket entity, a resource id and an amount.
 */
namespace ObteRa.MessageModels.Buildings;

public class GetBucketDepleteResourceStorageEndpointRequest
{
    public Guid BuildingId;
    public Guid BucketEntityId;
    public string ResourceId;
    public int Amount;
}
