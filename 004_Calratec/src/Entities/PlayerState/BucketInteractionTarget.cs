/*
 * Plain data holder that pairs an interaction entity with a bucket content type and a resource id.
 */
using Shared.Entity;
using Shared.Helpers;

namespace Calratec.Entities.PlayerState;

public class BucketInteractionTarget {
    public BucketEntityHelperShared.BucketContentType ContentType;
    public EntityWrapper             InteractionEntity;
    public string                    ResourceId;
}
