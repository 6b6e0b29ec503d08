/*
 * Handles a bed that players can sit on and carry. Interaction chooses between the base
 * interaction, repair and sitting. While the bed is carried, each frame sets the carry offset from
 * the carrier's facing and may give the local player a short healing aura.
 */
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.Multiplayer;
using Calratec.World;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa.Helpers;
using JetBrains.Annotations;
using Microsoft.Xna.Framework;
using Shared.Aura.Args;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Models.Interaction;
using Shared.Entity.Components;

namespace Calratec.Entities.Controllers.Other;

public class BedController : FurnitureController
{
    public override void OnInteract(EntityWrapper otherEntity)
    {
        // Only the local player's own interaction enters the sitting state; other entities are
        // ignored here.
        if(PlayerHelper.IsLocalPlayer(otherEntity))
        {
            Globals.Game.PlayerController.TryEnterSittingState(Entity, true);
        }
    }
    
    /// <summary>
    /// The order matters. A base interaction wins first. Repair comes next when the furniture-mode
    /// check asks for it. A carryable bed that is being carried then offers nothing, and otherwise
    /// the bed offers sitting.
    /// </summary>
    public override Interaction? GetInteraction(EntityWrapper otherEntity)
    {
        Interaction? interaction = base.GetInteraction(otherEntity);
        if (interaction != null)
        {
            return interaction;
        }
        
        if (EntityRepairHelper.ShouldRepairClient(Entity, GameState.FurnitureMode))
        {
            return new Interaction(InteractionType.Repair, Entity);
        }
        
        if (Entity.Mask.HasFlags(Shared.Entity.Components.Component.Carryable))
        {
            if (Entity.CarriedId.HasValue)
                return null;
        }

        return new(InteractionType.Sit, Entity);
    }

    public override void OnEntityDetached(EntityWrapper detachedEntity)
    {
        base.OnEntityDetached(detachedEntity);
    }

    public override void Update(GameTime gameTime)
    {
        if (Entity.CarriedId == null)
            return;

        EntityWrapper? carryingEntity = Entity.System.GetEntityById(Entity.CarriedId);
        if (carryingEntity == null)
            return;

        ApplyBedAura(carryingEntity);

        // Left and right shift the bed one unit sideways, and every facing moves it 8 units toward
        // negative Y.
        switch (carryingEntity.Direction.DirectionToIntDirection())
        {
            case DirectionInt.Right:
                Entity.CarryingOffset = new Vector3(1, -8, 0);
                break;
            case DirectionInt.Up:
                Entity.CarryingOffset = new Vector3(0, -8, 0);
                break;
            case DirectionInt.Left:
                Entity.CarryingOffset = new Vector3(-1, -8, 0);
                break;
            case DirectionInt.Down:
                Entity.CarryingOffset = new Vector3(0, -8, 0);
                break;
        }
    }

    /// <summary>
    /// Applies only when the carrier is the local player, the "bed_hp_regen" flag is set, health is
    /// below maximum and the aura is not already active. Healing per tick is MaxHealth times the
    /// flag value, 0.05 by default, so a carrier with 200 max health heals 10 per tick. Because the
    /// aura is skipped while present, it is applied again each time it lapses.
    /// </summary>
    public static void ApplyBedAura(EntityWrapper carriedEntity)
    {
        if(GameState.LocalPlayer.EntityId != carriedEntity.Id)
            return;

        if(!LocalPlayerFlags.HasFlag("bed_hp_regen"))
            return;

        if(carriedEntity.Health >= carriedEntity.MaxHealth)
            return;

        if(AuraManager.EntityHasAura("aura:favour:power_napper", carriedEntity))
            return;

        AuraManager.TryApplyAuraToEntity("aura:favour:power_napper", carriedEntity, null,new HealingOverTimeAuraArgs
        {
            HealingPerTick = carriedEntity.MaxHealth * LocalPlayerFlags.GetFlagValue1("bed_hp_regen", 0.05f),
            TimeBetweenTicks = 2,
            Duration = 2,
        });
    }
}
