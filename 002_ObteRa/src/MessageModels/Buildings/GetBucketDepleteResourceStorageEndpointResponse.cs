/*
 * Response data carrying the amount left as an integer.
 */
namespace ObteRa.MessageModels.Buildings;

public class GetBucketDepleteResourceStorageEndpointResponse
{
    public int AmountLeft;
}
