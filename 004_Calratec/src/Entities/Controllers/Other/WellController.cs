/*
 * Lets a carrier fill an empty bucket with water. GetInteraction offers the fill only for an empty
 * carried bucket, and OnInteract repeats that check for the local player before setting the bucket
 * to water.
 */
using DorleZa.Shared.Attributes;
using Calratec.Entities.Controllers.Legacy;
using Calratec.Entities.PlayerState;
using Calratec.Multiplayer;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Helpers;
using Shared.Models.Interaction;

namespace Calratec.Entities.Controllers.Other;

public class WellController : AbstractController
{
    public override void EntityInitialize()
    {
    }

    public override Interaction GetInteraction(EntityWrapper otherEntity)
    {
        // The base result is discarded; this controller offers only the water-bucket interaction.
        base.GetInteraction(otherEntity);

        // A carried bucket holding anything but Empty gets no interaction.
        if (otherEntity.CarriedEntity is {Controller: BucketController {Content: BucketEntityHelperShared.BucketContentType.Empty}})
        {
            return new Interaction(InteractionType.WaterBucket, new BucketInteractionTarget()
            {
                ResourceId = "resource:water",
                ContentType = BucketEntityHelperShared.BucketContentType.Water,
                InteractionEntity = Entity,
            });
        }

        return null;
    }


    public override void OnInteract(EntityWrapper otherEntity)
    {
        // Only the local player's interaction changes the bucket here.
        if (!PlayerHelper.IsLocalPlayer(otherEntity)) return;
        
        if (otherEntity.CarriedEntity is {Controller: BucketController {Content: BucketEntityHelperShared.BucketContentType.Empty} controller})
        {
            controller.SetContentType(BucketEntityHelperShared.BucketContentType.Water,"resource:water",1,true);
            
        }
    }
}
