/*
 * Reads a bucket entity's string parameters to tell whether it holds a resource, and if so which
 * one and how much.
 */
using Shared.Helpers;

namespace ObteRa.Entities;

public static class ServerEntityModelExtensions
{
    /// <summary>
    /// What the bucket holds, by its parameters: true with the resource and its amount when it
    /// holds one.
    /// </summary>
    public static bool TryGetBucketContentFromEntity(this ServerEntityModel bucket, out string resourceId, out int amount)
    {
        resourceId = "";
        amount = 0;
        if (bucket.Parameters == null
            || !bucket.Parameters.TryGetValue(BucketEntityHelperShared.TypeParameterName, out var type)
            || !Enum.TryParse(type, true, out BucketEntityHelperShared.BucketContentType contentType)
            || contentType != BucketEntityHelperShared.BucketContentType.Resource
            || !bucket.Parameters.TryGetValue(BucketEntityHelperShared.ResourceIdParameterKey, out resourceId!)
            || !bucket.Parameters.TryGetValue(BucketEntityHelperShared.AmountParameterKey, out var amountText)
            || !int.TryParse(amountText, out amount))
        {
            // A failed lookup leaves resourceId null, so it is reset to empty here. Amount is
            // already 0 on every path into this branch.
            resourceId ??= "";
            return false;
        }

        // Even when every parameter parses, an amount of zero or less returns false, with
        // resourceId and the parsed amount left set. For example, Amount "-3" gives false with
        // amount -3.
        return amount > 0;
    }
}
