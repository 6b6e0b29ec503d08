/*
 * Lets the local player sit on a chair and places whatever entity the chair carries according to
 * that entity's facing. Interaction is offered unless the chair is a vehicle already carrying
 * something. Each frame Update maps the carried entity's direction to one of eight fixed carrying
 * offsets.
 */
using DorleZa.Shared.Helpers;
using Calratec.GameModels;
using Calratec.Multiplayer;
using DorleZa.Shared.Attributes;
using Calratec.PlayerMode;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Models.Interaction;

namespace Calratec.Entities.Controllers.Other;

public class ChairFurnitureController : FurnitureController
{
    public override void OnInteract(EntityWrapper otherEntity)
    {
        
        // Only the local player enters the sitting state from here.
        if (PlayerHelper.IsLocalPlayer(otherEntity))
        {
            Globals.Game.PlayerController.TryEnterSittingState(Entity, false);
        }
    }

    public override Interaction GetInteraction(EntityWrapper otherEntity)
    {
        // A vehicle chair that already carries an entity offers no interaction.
        if (Entity.Mask.HasFlags(Component.VehicleComponent))
        {
            if (Entity.CarriedId != null) return null;
        }

        return new Interaction(InteractionType.Use, Entity);
    }

    public override void Update(GameTime gameTime)
    {
        if (Entity.CarriedId == null)
            return;

        // If the carried id resolves to no entity, the offset is left unchanged.
        var egg = Entity.System.GetEntityById(Entity.CarriedId);
        if (egg == null)
            return;

        var e = Entity;

        // Each of the eight direction indices has its own small x/y shift at height 4; for
        // example, index 2 gives (0, 3, 4).
        switch (egg.Direction.DirectionTo8IntDirection())
        {
            case 0:
            {
                e.CarryingOffset = new Vector3(1, 0, 4);
                break;
            }
            case 1:
            {
                e.CarryingOffset = new Vector3(1, 2, 4);

                break;
            }
            case 2:
            {
                e.CarryingOffset =  new Vector3(0, 3, 4);

                break;
            }
            case 3:
            {
                e.CarryingOffset = new Vector3(-1, 2, 4);

                break;
            }
            case 4:
            {
                e.CarryingOffset = new Vector3(-1, 0, 4);

                break;
            }
            case 5:
            {
                e.CarryingOffset = new Vector3(-1, -1, 4);

                break;
            }
            case 6:
            {
                e.CarryingOffset = new Vector3(0, -2, 4);

                break;
            }
            case 7:
            {
                e.CarryingOffset = new Vector3(1, -1, 4);

                break;
            }
            default:
            {
                // Any other index keeps the current offset.
                e.CarryingOffset = Entity.CarryingOffset;
                break;
            }
        }
    }
}
