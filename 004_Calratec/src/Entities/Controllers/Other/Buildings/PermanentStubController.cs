/*
 * Controls a stub that holds one carriable entity on top and lets the player chop it into planks.
 * State -1 means empty and 3 means occupied. The held entity is stored only as a Guid
 * (EntityOnStubId) and resolved again on each access. Collisions and state -1 updates only record
 * a candidate id. OnServerSetState(3) pins that entity immovably at the stub's collision height,
 * and Update in state 3 keeps it there or drops back to -1. Interacting in state 3 starts a
 * wood-chopping action. When it finishes, ChopWood asks the entity service to remove the entity
 * and spawn four planks, then empties the stub.
 */
using System;
using System.Collections.Generic;
using Calratec.ActionInProgress;
using Calratec.CandideUI;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Services;
using Calratec.GameModels.Systems;
using Calratec.Sound;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Forms;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using ObteRa.MessageModels.Entities;
using Microsoft.Xna.Framework;
using Shared.ActionInProgress;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Models.Items;
using Shared.Text;
using Calratec.CalratecUI;

namespace Calratec.Entities.Controllers.Other.Buildings;

public class PermanentStubController : AbstractController, IActionInProgressController
{
    /// <summary>
    /// The only link to the held entity; null means the stub is empty.
    /// </summary>
    public Guid? EntityOnStubId;
    /// <summary>
    /// The parameter key under which the server supplies the held entity's id.
    /// </summary>
    public const string EntityOnStubKey = "eos";

    /// <summary>
    /// Looked up in the entity system on each access, so it reflects removals without extra
    /// bookkeeping.
    /// </summary>
    public EntityWrapper? EntityOnStub => Entity.System.GetEntityById(EntityOnStubId);

    public override void EntityInitialize()
    {
    }

    public override void Update(GameTime gameTime)
    {
        switch (State)
        {
            case -1:
            {
                // In the empty state, the parameter id is tried each frame. On success only
                // EntityOnStubId is set; State stays -1.
                var entityOnStubId = Parameters.GetGuidOrNull(EntityOnStubKey);
                if (entityOnStubId is not null && GameState.Entities.TryGetValue(entityOnStubId.Value, out var e))
                {
                    TryPutEntityOnStub(e);
                    break;
                }
                break;
            }
            case 3:
                var entity = EntityOnStub;
                // The entity is released when it is gone, removed, no longer standing on this
                // stub, or picked up by a carrier.
                if (entity is null || entity.Removed || entity.StandingOnEntityId != Entity.Eid || entity.CarrierId is not null)
                {
                    ClearEntityOnStub();
                    OnServerSetState(-1);
                    return;
                }
                // The entity is pinned every frame to the stub's position raised by its collision
                // height.
                entity.Position = Entity.Position + new Vector3(0, 0, Entity.CollisionHeight);
                break;
        }
    }

    public override void OnServerSetState(int state)
    {
        base.OnServerSetState(state);
        switch (State)
        {
            case -1:
                // Bit 0 of Frame marks the occupied look; it is cleared here and set again in
                // state 3.
                Entity.Frame &= ~1;
                    Entity.MaskRef.RemoveFlag(Component.IMMOVABLE);
                ClearEntityOnStub();
                // ClearEntityOnStub already nulls the id when an entity resolves; this also covers
                // an id that no longer resolves.
                EntityOnStubId = null;
                Entity.Frame &= ~1;
                    Entity.MaskRef.RemoveFlag(Component.CLIPPABLE);
                return;
            case 3:
                Entity.Frame |= 1;
                    // The id is read again from the parameters on each move into state 3.
                    EntityOnStubId = Parameters.GetGuidOrNull(EntityOnStubKey);
                if (EntityOnStub is null)
                {
                    if (EntityOnStubId.HasValue && GameState.Entities.TryGetValue(EntityOnStubId.Value, out var entityToPut))
                    {
                        TryPutEntityOnStub(entityToPut);
                    }

                    // If no entity can be placed, the method calls itself with -1 and stops, so
                    // the occupied setup below never runs with a null entity.
                    if (EntityOnStub is null)
                    {
                        OnServerSetState(-1);
                        return;
                    }
                }
                else if (EntityOnStubId.HasValue && EntityOnStub.Id != EntityOnStubId.Value)
                {
                    OnServerSetState(-1);
                    if (GameState.Entities.TryGetValue(EntityOnStubId.Value, out var entityToPut))
                    {
                        if (!TryPutEntityOnStub(entityToPut))
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                var entity = EntityOnStub;
                // The entity is frozen on the stub: immovable, no velocity or acceleration, marked
                // as standing on the stub, and no longer thrown.
                entity.Immovable = true;
                entity.Acceleration = Vector3.Zero;
                entity.Velocity = Vector3.Zero;
                entity.StandingOnEntityId = Entity.Eid;
                entity.Position = Entity.Position + new Vector3(0, 0, Entity.CollisionHeight);
                entity.IsThrown = false;
                // An entity holding at least 1 lumber uses frame 3, and the stub becomes
                // clippable. ClearEntityOnStub sets that frame back to 0.
                if (entity.ConstructionMaterials?.GetAmountForResource("resource:lumber") >= 1)
                {
                    entity.Frame = 3;
                    Entity.MaskRef.SetFlag(Component.CLIPPABLE);
                }
                break;
        }
    }

    public override bool OnProjectileHit(int id, CastSpell spell)
    {
        return false;
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        // Chopping is only offered while the stub is occupied.
        if (State != 3) return;
        var item = PlayerEquipmentHelper.GetEquippedItemForType(EquipmentType.RightHand);
        // The check only requires some item in the right hand; with none, the player gets a
        // warning and no action starts.
        if (item is null)
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Gui_Warning_NoLumberAxe"));
            return;
        }
        // The action reports back through the IActionInProgress methods below, and
        // OnActionFinished does the chopping.
        otherEntity.Controller?.DoActionInProgress(new WoodChoppingActionInProgress(Globals.Game.Player, this, 0.2f)
        {
            RequiredProgress = 100
        });
    }

    /// <summary>
    /// Only collidable, carriable entities that no carrier holds and that stand on nothing (-1) or
    /// on this stub qualify. Success only records the id; pinning happens in OnServerSetState(3).
    /// </summary>
    private bool TryPutEntityOnStub(EntityWrapper entity)
    {
        if (!entity.Mask.HasFlag(Component.COLLISION)) return false;
        if (!entity.Carriable) return false;
        if (entity.CarrierId is not null) return false;
        if (entity.StandingOnEntityId != -1 && entity.StandingOnEntityId != Entity.Eid) return false;
        EntityOnStubId = entity.Id;
        return true;
    }

    public override bool OnEntityCollision(EntityWrapper otherEntity, Vector3 thisOldVelocity, Vector3 thisNewVelocity, Vector3 otherOldVelocity,
        Vector3 otherNewVelocity, out Vector3 overrideVelocity)
    {
        overrideVelocity = default;
        // Collisions are only used to find a candidate while the stub is empty; the return value
        // is always false.
        if (State is -1)
        {
            TryPutEntityOnStub(otherEntity);
        }
        return false;
    }
    
    public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
    {
        // The held entity is freed before the base removal runs, so it does not stay immovable.
        ClearEntityOnStub();
        base.OnRemove(entityRemoveInfo);
    }

    private void ClearEntityOnStub()
    {
        var entity = EntityOnStub;
        if (entity is null) return;
        // This undoes the frame 3 set for lumber-holding entities in OnServerSetState.
        if (entity.ConstructionMaterials?.GetAmountForResource("resource:lumber") >= 1) entity.Frame = 0;
        entity.Immovable = false;
        EntityOnStubId = null;
    }

    private void ChopWood()
    {
        var entity = EntityOnStub;
        if (entity is null)
        {
            OnServerSetState(-1);
            return;
        }
        VfxPlayer.PlaySpacAnimation("hit:small", entity.Position);
        List<ObteRa.ServerServices.NewWorldItemInstanceModel> list = new();
        var r = Globals.Random;
        for (int i = 0; i < 4; i++)
        {
            Vector3 dirm;
            switch (i)
            {
                case 0: dirm = new(-1, 1, 1); break;
                case 1: dirm = new(1, 1, 1); break;
                case 2: dirm = new(-1, -1, 1); break;
                case 3: dirm = new(1, -1, 1); break;
                default: throw new InvalidOperationException();
            }
            // Each plank starts at one corner of the stub, offset by 9 horizontally and 14 up. For
            // i = 2 the multiplier (-1, -1, 1) gives (-9, -9, 14) and a velocity near (-48, -48,
            // 0), with X and Y each scaled by a random factor from 0.8 to 1.2.
            var randomPos = new Vector3(9, 9, 14) * dirm;
            var randomVelocity = new Vector3(48, 48, 0) * new Vector3(r.NextFloat(0.8f, 1.2f), r.NextFloat(0.8f, 1.2f), 1) * dirm;
            list.Add(new()
            {
                ItemId = "material:wood_plank",
                Amount = 1,
                Position = Entity.Position + randomPos,
                Velocity = randomVelocity
            });
        }
        // Removing the entity and spawning the planks is one request to the entity service, tagged
        // with the current world and the local player.
        EntityService.SendEntityDieAndSpawnWorldItems(new()
        {
            EntityId = entity.Id,
            Args = list.ToArray(),
            WorldId = World.WorldHandler.GetCurrentWorldId(),
            OwnerPlayerId = GameState.LocalPlayer.Id
        });
        entity.MaskRef.RemoveFlag(Component.BODY);
        // The id is cleared before the switch to -1, so that transition's ClearEntityOnStub finds
        // no entity to reset.
        EntityOnStubId = null;
        OnServerSetState(-1);
    }

    public void OnActionFinished(bool critical)
    {
        ChopWood();
    }

    public void OnActionProgressDone(bool critical, float progress)
    {
    }

    public void OnActionLeft()
    {
    }

    public bool VerifyCanPerformAction()
    {
        return State is 3;
    }

    /// <summary>
    /// Progress is not tracked here and always reads 0.
    /// </summary>
    public float GetCurrentActionProgress() => 0;
}
