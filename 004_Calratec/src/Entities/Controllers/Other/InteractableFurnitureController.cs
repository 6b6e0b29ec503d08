/*
 * Base for furniture that falls back to an OpenChest interaction with an empty id whenever the
 * base furniture offers none. Derived furniture therefore always returns an interaction.
 */
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Models.Interaction;
using System;
using Microsoft.Xna.Framework;

namespace Calratec.Entities.Controllers.Other;

public abstract class InteractableFurnitureController : FurnitureController
{
    public override Interaction? GetInteraction(EntityWrapper otherEntity)
    {
        var interaction = base.GetInteraction(otherEntity);
        if (interaction is not null)
        {
            return interaction;
        }
        return new Interaction(InteractionType.OpenChest, Entity, Guid.Empty);
    }
}
