/*
 * Furniture that the local player sits in when interacting. Repair is offered first when needed,
 * and no interaction is offered while a carryable tent holds another entity. Each frame it shows
 * frame 1 and applies the bed aura to whatever it carries, or frame 0 when it carries nothing.
 */
using Calratec.World;
using Calratec.Multiplayer;
using ImGuiNET;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Models;
using Shared.Models.Interaction;
using Shared.Entity;

namespace Calratec.Entities.Controllers.Other;

public class TentFurnitureController : FurnitureController
{
    public override Interaction? GetInteraction(EntityWrapper otherEntity)
    {
        // Repair takes priority over the normal interact interaction.
        if(ObteRa.Helpers.EntityRepairHelper.ShouldRepairClient(Entity, Calratec.GameModels.GameState.FurnitureMode))
            return new Interaction(InteractionType.Repair, Entity);
        
        // A carryable tent that is already holding an entity through CarriedId offers no
        // interaction.
        if(Entity.Mask.HasFlags(Component.Carryable))
        {
            if(Entity.CarriedId != null)
                return null;
        }
        
        return new Interaction(InteractionType.Interact, Entity);
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        if (PlayerHelper.IsLocalPlayer(otherEntity))
        {
            Globals.Game.PlayerController.TryEnterSittingState(Entity, true);
        }
    }

    public override void Update(GameTime gameTime)
    {
        // Looks up the entity this tent carries. If none is found, the tent shows frame 0 and
        // skips the aura.
        var dogEntity = Entity.System.GetEntityById(Entity.CarriedId);
        if (dogEntity == null)
        {
            Entity.Frame = 0;
            return;
        }
        Entity.Frame = 1;
        // Positions the carried entity relative to the tent.
        Entity.CarryingOffset = new Vector3(0, -4, -6);

        BedController.ApplyBedAura(dogEntity);
    }
}
