/*
 * Runs the client side of a cart that an entity pulls and that holds up to five carried entities.
 * Their ids sit in slots c1–c5 and the puller's id in "following", all read from parameters at
 * init and again on each server state change. Each Update marks the carried entities as held,
 * drives or detaches the cart when the local player pulls it, plays the pushing sound, eases the
 * tilt and spins the wheels. Carried items are positioned through MeshTransformMatrixRef, which
 * BeforeRender rebuilds from tilt, facing and shake, so they follow the most recently built
 * transform.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using Calratec.CandideUI;
using Calratec.Database.Doodad;
using Calratec.Entities.Controllers;
using Calratec.Entities.PlayerState;
using Calratec.Entities.PlayerState.PlayerStates;
using Calratec.GameModels;
using Calratec.GameModels.Services;
using Calratec.Graphics;
using Calratec.Input;
using Calratec.Multiplayer;
using Calratec.Multiplayer.Models;
using Calratec.PlayerMode;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa;
using ObteRa.Entities.Controllers;
using ObteRa.Helpers;
using ObteRa.MessageModels.Entities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using NLua;
using Shared;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models.Interaction;

namespace Calratec.Entities.Controllers.Other;

[ControllerParameter(typeof(Guid), "wheels_guid", "ce8b0664-4ef6-4e34-9d4a-82501aff9f49")]
public class Cart2Controller : FurnitureController
{
    /// <summary>
    /// Fallback wheel entity id, the same value as the attribute default above.
    /// </summary>
    private static readonly Guid DefaultWheelsGuid = Guid.Parse("ce8b0664-4ef6-4e34-9d4a-82501aff9f49");
    
    private AudioEvent _audioEvent;

    /// <summary>
    /// These two timers debounce the pushing sound: movement or stillness must last over 0.1 s
    /// before the sound changes.
    /// </summary>
    private float _stopTimer = 0;
    private float _startTimer = 0;
    
    /// <summary>
    /// Carried1–4 are placed at spread-out positions indexed 0–3, and Carried5 at a single fixed
    /// point.
    /// </summary>
    public Guid? Carried1;
    public Guid? Carried2;
    public Guid? Carried3;
    public Guid? Carried4;
    public Guid? Carried5;
    /// <summary>
    /// Id of the entity pulling the cart, or null when nobody is pulling it.
    /// </summary>
    public Guid? FollowingId;

    /// <summary>
    /// This stays false until the local player has pulled for at least one frame. That way the same
    /// interact press that started the pulling does not detach the cart at once.
    /// </summary>
    private bool _interactPressCanDetach;

    /// <summary>
    /// Tilt about Z. It rests at -0.3 when free and eases toward 0 while the cart is being pulled.
    /// </summary>
    private float _zRotation = 0f;

    public float WheelRotation = 0;

    private EntityWrapper _wheelsData;
    private EntityMesh _wheelsMesh;

    private Vector2 _lastPosition;
    
    public override void EntityInitialize()
    {
        base.EntityInitialize();

        PlacedByPlayer = true;

        // The null check stops the wheel mesh being rebuilt if init runs again. If the lookup
        // fails, no wheels are drawn.
        if (_wheelsData == null && DoodadDatabaseManager.TryGetEntityBaseData(Parameters.GetGuid("wheels_guid", DefaultWheelsGuid), out var wheelsData))
        {
            _wheelsData = wheelsData;
            _wheelsMesh  = new EntityMesh(_wheelsData.EntityMesh);
        }
        
        FollowingId = Parameters.GetGuidOrNull("following");
        if (FollowingId != null)
        {
            // A cart that starts out being pulled begins at the resting tilt, then eases up to 0
            // in Update.
            _zRotation = -0.3f;
        }
        
        Carried1 = Parameters.GetGuidOrNull("c1");
        Carried2 = Parameters.GetGuidOrNull("c2");
        Carried3 = Parameters.GetGuidOrNull("c3");
        Carried4 = Parameters.GetGuidOrNull("c4");
        Carried5 = Parameters.GetGuidOrNull("c5");

        // Seeding the last position makes the first frame's travel distance zero, so the wheels
        // don't jump.
        _lastPosition = Entity.Position2;
    }

    public override Interaction GetInteraction(EntityWrapper otherEntity)
    {
        // Repairing uses the rotation interaction; otherwise interacting attaches to the cart.
        if (EntityRepairHelper.ShouldRepairClient(Entity, GameState.FurnitureMode))
        {
            return new Interaction(InteractionType.Rotation, Entity);
        }

        return new Interaction(InteractionType.Attach, Entity);
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        if (otherEntity.Id != FollowingId)
        {
            _interactPressCanDetach = false;
        }
    }

    public override void OnServerSetState(int state)
    {
        State = state;

        // The slots are resynced from the new parameters, and any entity whose slot became empty
        // is released.
        UpdateSlot(ref Carried1, "c1");
        UpdateSlot(ref Carried2, "c2");
        UpdateSlot(ref Carried3, "c3");
        UpdateSlot(ref Carried4, "c4");
        UpdateSlot(ref Carried5, "c5");

        FollowingId = Parameters.GetGuidOrNull("following");
    }

    private void UpdateSlot(ref Guid? slot, string key)
    {
        var previousSlot = slot;
        var newEntityId = Parameters.GetGuidOrNull(key);

        // An entity the local player is already carrying keeps the local pickup. Its slot is left
        // untouched.
        if (newEntityId != null && GameState.Entities.TryGetValue(newEntityId.Value, out var newEntity) &&
            newEntity.CarrierId == GameState.LocalPlayer.EntityId)
        {
            return;
        }
        
        // The storage sound plays only when a slot receives an id different from the one it held.
        if (slot != newEntityId && newEntityId != null)
        {
            Entity.EmitSoundOneShot("event:/hits/impact/impact_storage");
        }
        
        slot = newEntityId;

        // Only a slot that went from filled to empty releases its previous entity.
        if (previousSlot != null && newEntityId == null && GameState.Entities.TryGetValue(previousSlot.Value, out var entity))
        {
            RemoveEntityFromCart(entity);
        }
    }

    private void RemoveEntityFromCart(EntityWrapper entity)
    {
        entity.NoEntityCollision = false;
        entity.NoTerrainCollision = false;

        // The carrier is cleared only if this cart holds the entity, so a carrier set by someone
        // else is kept.
        if (entity.CarrierId == Entity.Id)
        {
            entity.CarrierId = null;
        }
    }

    private void ClearSlot(ref Guid? slot)
    {
        if (slot == null)
        {
            return;
        }

        var entityId = slot.Value;
        // The slot is emptied before the lookup, so it is cleared even when the entity no longer
        // exists.
        slot = null;
        
        if (!GameState.Entities.TryGetValue(entityId, out var entity))
        {
            return;
        }

        RemoveEntityFromCart(entity);
    }

    /// <summary>
    /// Returns true for every entity that ServerCart2Controller.CanBeAutoPicked accepts and false
    /// for all others. This cart's velocity is always kept at its pre-collision value.
    /// </summary>
    public override bool OnEntityCollision(EntityWrapper otherEntity, Vector3 thisOldVelocity, Vector3 thisNewVelocity,
        Vector3 otherOldVelocity, Vector3 otherNewVelocity, out Vector3 overrideVelocity)
    {
        overrideVelocity = thisOldVelocity;
        
        if (ObteRa.Entities.Controllers.ServerCart2Controller.CanBeAutoPicked(otherEntity))
        {
            if (Carried1 == null)
            {
                return true;
            }

            if (Carried2 == null)
            {
                return true;
            }
            
            if (Carried3 == null)
            {
                return true;
            }
            
            if (Carried4 == null)
            {
                return true;
            }

            if (Carried5 == null)
            {
                WorldFlagsHelper.HasFlag(GameState.WorldFlags, "worship_flag:cart_capacity");
                
                return true;
            }

            return true;
        }

        return false;
    }

    public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
    {
        // All five slots are emptied and their entities regain collision when the cart is removed.
        ClearSlot(ref Carried1);
        ClearSlot(ref Carried2);
        ClearSlot(ref Carried3);
        ClearSlot(ref Carried4);
        ClearSlot(ref Carried5);
    }

    private void UpdateHeldEntities()
    {
        UpdateHeldEntity(ref Carried1);
        UpdateHeldEntity(ref Carried2);
        UpdateHeldEntity(ref Carried3);
        UpdateHeldEntity(ref Carried4);
        UpdateHeldEntity(ref Carried5);
    }

    /// <summary>
    /// Each frame a held entity is kept collision-free, non-thrown and owned by the cart. If the
    /// local player has taken it, the slot is cleared and the player is set back as carrier.
    /// </summary>
    private void UpdateHeldEntity(ref Guid? slot)
    {
        if (slot == null)
        {
            return;
        }
        
        var entityId = slot.Value;
            
        if (!GameState.Entities.TryGetValue(entityId, out var entity))
        {
            return;
        }
            
        entity.NoEntityCollision = true;
        entity.NoTerrainCollision = true;
        entity.IsThrown = false;
        entity.ThrowerId = null;
            
        if (entity.CarrierId == GameState.LocalPlayer.EntityId)
        {
            //Pick it up
            ClearSlot(ref slot);
            // ClearSlot leaves a carrier other than the cart in place; this line sets the local
            // player as carrier again after the release.
            entity.CarrierId = GameState.LocalPlayer.EntityId;
            return;
        }
            
        entity.CarrierId = Entity.Id;
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);

        UpdateHeldEntities();

        // This reads the velocity before this frame's pull update, so it reflects movement from
        // the previous step.
        var movedLastUpdate = Entity.Velocity.ToVector2().Length() > 0.001f;
        //Sound stuff
        if (FollowingId != null)
        {
            if (GameState.Entities.TryGetValue(FollowingId.Value, out var entityWrapper))
            {
                if (entityWrapper.Controller is PlayerAnimationController playerAnimationController)
                {
                    playerAnimationController.PullingCart = true;
                }

                if (PlayerManager.TryGetPlayerFromEntity(entityWrapper, out var cp) &&
                    PlayerFlagsHelper.HasFlag(cp.Character, "cart_wheel"))
                {
                    // The pulling player's "cart_wheel" character flag lets the cart climb steps
                    // of 5; without it the step height is 0.
                    Entity.EntityStepHeight = 5;
                }
                else
                {
                    Entity.EntityStepHeight = 0;
                }
            }
            
            // Only the pulling player's own client decides detaching and steers the cart.
            if (FollowingId == GameState.LocalPlayer.EntityId && !Globals.Game.Player.Removed)
            {
                // Leaving the normal state, or pressing interact after at least one frame of
                // pulling, detaches the cart. The server is then told with a false message.
                if ((Globals.Game.PlayerController.StateMachine.CurrentState is not NormalState) || 
                    _interactPressCanDetach && 
                    PlayerControllerKeyBinds.BindInteract.Pressed())
                {
                    FollowingId = null;
                    
                    var message = new EntitiesControllerMessage
                    {
                        EntityId = Entity.Id,
                        Message = false
                    };
                    
                    EntityService.SendEntityControllerMessage(message);
                }
                else
                {
                    _interactPressCanDetach = true;
                    
                    //Update cart direction
                    ServerCart2Controller.UpdateCartVelocity(Entity, Globals.Game.Player);
                }
            }
            
            // Sound runs unless the follower has the same base type as this cart. A missing
            // follower gives null here, which also lets the sound run.
            if (entityWrapper?.BaseGuid != Entity.BaseGuid)
            {
                movedLastUpdate = Entity.Velocity.ToVector2().Length() > 0.1f || movedLastUpdate;
                //Play sound of us pushing the cart
                if (movedLastUpdate)
                {
                    _stopTimer = 0;
                    _startTimer += Entity.Fdt;
                    
                    // After more than 0.1 s of continuous movement, the move event is created once
                    // and set to Pushing=1 if it has stopped.
                    if (_startTimer > 0.1f)
                    {
                        _audioEvent ??= AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/items/Cart/cart_move", false, 1, 1),
                            false, false, Entity);
                        
                        _audioEvent?.PlayIfStopped(new FmodParameter("Pushing", 1, false));
                    }
                }
                else
                {
                    _startTimer = 0;
                    _stopTimer += Entity.Fdt;
                
                    // The Pushing parameter drops to 0 only after more than 0.1 s of stillness.
                    if (_stopTimer > 0.1f)
                    {
                        _audioEvent?.SetFmodParameter(new FmodParameter("Pushing", 0, false));
                    }
                }
                
                _audioEvent?.SetPosition(Entity.Position);
                _audioEvent?.Update(Entity.Fdt);
            }
        }
        else
        {
            // A free cart keeps its audio event positioned and updated, but with pushing set off.
            _audioEvent?.SetFmodParameter(new FmodParameter("Pushing", 0, false));
            
            _audioEvent?.SetPosition(Entity.Position);
            _audioEvent?.Update(Entity.Fdt);
        }

        if (FollowingId == null)
        {
            if (_zRotation > -0.3f)
            {
                // The tilt falls at 3 per second and clamps at -0.3. For example, going from 0 to
                // the clamp takes 0.1 s.
                _zRotation -= Entity.Fdt * 3;
                if (_zRotation < -0.3f)
                {
                    _zRotation = -0.3f;
                }
            }
        }
        else
        {
            const int level = 1;
            // This is a frame-rate-independent ease toward 0, with dt clamped to [0, 0.1]. At
            // dt=1/60 the factor is 1-0.0001^0.0167≈0.142, so about 14% of the tilt goes each
            // frame, and 0.01% is left after one second.
            _zRotation += (float)(0 - _zRotation) * (level - (float)Math.Pow(0.0001, Math.Clamp(gameTime.ElapsedGameTime.TotalSeconds, 0, 0.1)));
        }

        //Do wheel rotation
        var entityVelocity = Entity.Velocity.ToVector2();
        var speed = entityVelocity.Length();

        var pos = Entity.Position2;
        var posDiff = pos - _lastPosition;
        var posDiffLength = posDiff.Length();

        // Moves over 32 units in one frame, such as teleports, count as no travel.
        if (posDiffLength > 32)
        {
            posDiffLength = 0;
        }

        _lastPosition = pos;
        if (speed < 0.001f)
        {
            // With no velocity, the wheels turn forward by travel distance alone.
            WheelRotation += 0.125f * posDiffLength;
        }
        else
        {
            entityVelocity /= speed;
            var entityDirection = Entity.Direction.DirectionToVector2();
            
            // The dot product of facing and velocity direction sets the sign. For example, 8 units
            // straight ahead adds +1.0, and 8 units backward adds -1.0.
            WheelRotation += 0.125f * Vector2.Dot(entityDirection, entityVelocity) * posDiffLength;
        }
        
        UpdateHeldEntityPosition(ref Carried1, 0, true);
        UpdateHeldEntityPosition(ref Carried2, 1, true);
        UpdateHeldEntityPosition(ref Carried3, 2, true);
        UpdateHeldEntityPosition(ref Carried4, 3, true);
        
        UpdateHeldEntityPositionBonus(ref Carried5, true);
    }

    private void UpdateHeldEntityPosition(ref Guid? slot, float i, bool disablePickup)
    {
        if (slot == null)
        {
            return;
        }
        
        var entityId = slot.Value;
            
        if (!GameState.Entities.TryGetValue(entityId, out var entityWrapper))
        {
            return;
        }

        // The half-step shifts each slot index before DirectionToVector3 turns it into a
        // direction. The radius grows by 0.02 per index, starting at 2.5.
        i += 0.5f;
        
        //Update position
        var moveVector = (i.DirectionToVector3() * (2.5f + i * 0.02f));
        // The height of 6 is set before the XZY swap, so the transform works in mesh space. The
        // result is then swapped back and added to the cart position.
        moveVector.Z = 6;
        moveVector = moveVector.ToXzy();
        Vector3.Transform(ref moveVector, ref Entity.MeshTransformMatrixRef, out var newMatrix);
        moveVector = newMatrix.ToXzy() + Entity.Position;
        
        // Leading by this frame's cart motion keeps the item in step with the moving cart. The
        // item's own velocity is zeroed so it doesn't drift.
        entityWrapper.Position = moveVector + Entity.Velocity * Entity.Fdt;
        entityWrapper.Velocity = Vector3.Zero;
        entityWrapper.NoEntityCollision = disablePickup;
        entityWrapper.NoTerrainCollision = disablePickup;

        // The collision group is refreshed so it matches the position set directly above.
        entityWrapper.System.CollisionGroup.UpdatePositionAndVelocity(entityWrapper);
    }
    
    private void UpdateHeldEntityPositionBonus(ref Guid? slot, bool disablePickup)
    {
        if (slot == null)
        {
            return;
        }
        
        var entityId = slot.Value;
            
        if (!GameState.Entities.TryGetValue(entityId, out var entityWrapper))
        {
            return;
        }
        
        //Update position
        var moveVector = new Vector3(0, 9, 0);
        Vector3.Transform(ref moveVector, ref Entity.MeshTransformMatrixRef, out var newMatrix);
        moveVector = newMatrix.ToXzy() + Entity.Position;
        
        entityWrapper.Position = moveVector + Entity.Velocity * Entity.Fdt;
        entityWrapper.Velocity = Vector3.Zero;
        entityWrapper.NoEntityCollision = disablePickup;
        entityWrapper.NoTerrainCollision = disablePickup;

        entityWrapper.System.CollisionGroup.UpdatePositionAndVelocity(entityWrapper);
    }

    private void UpdateHeldEntityCollision(ref Guid? slot, float i, bool disablePickup)
    {
        if (slot == null)
        {
            return;
        }
        
        var entityId = slot.Value;
            
        if (!GameState.Entities.TryGetValue(entityId, out var entityWrapper))
        {
            return;
        }
        
        // The two flags are set together to whatever value the caller passes.
        entityWrapper.NoEntityCollision = disablePickup;
        entityWrapper.NoTerrainCollision = disablePickup;
    }

    public override void BeforeRender()
    {
        // The tilt about Z is applied first, then the facing rotation about Y.
        var rotMatrix = Matrix.CreateRotationZ(_zRotation);
        var zMatrix = Matrix.CreateRotationY(-Entity.Direction.DirectionToAngle());
        
        Matrix.Multiply(ref rotMatrix, ref zMatrix, out Entity.MeshTransformMatrixRef);
        
        // Squaring trauma softens small values; for example, trauma 0.5 gives 0.25.
        var shakeIntensity = Trauma * Trauma;
        
        var shakeX = (float)(MaxShakeTranslation * shakeIntensity * (Globals.Random.NextDouble() * 2 - 1));
        var shakeY = (float)(MaxShakeTranslation * shakeIntensity * (Globals.Random.NextDouble() * 2 - 1));
        // The random shake, in [-1, 1) scaled by MaxShakeTranslation and intensity, is added to
        // the M11 and M22 diagonal terms.
        Entity.MeshTransformMatrixRef.M11 += shakeX;
        Entity.MeshTransformMatrixRef.M22 += shakeY;
        
        // The wheels are drawn separately, with their own Z spin from WheelRotation and the cart's
        // facing.
        if (_wheelsData != null)
        {
            //Draw the wheels
            var wheelMatrix1 = Matrix.CreateRotationZ(-WheelRotation);
            var wheelMatrix2 = Matrix.CreateRotationY(-Entity.Direction.DirectionToAngle());

            Matrix.Multiply(ref wheelMatrix1, ref wheelMatrix2, out var combinedWheelMatrix);
        
            //Draw
            var pos = Entity.Position.ToXzy();

            // The depth offset is added to both Y and Z of the swapped position.
            pos += new Vector3(0, Entity.DepthOffset, Entity.DepthOffset);
        
            pos += _wheelsData.MeshOffset;

            // A copy gets the translation, so the rotation-only matrix stays unchanged.
            var combinedWheelMatrix2 = combinedWheelMatrix;
            combinedWheelMatrix2.Translation += pos;
        
            DeferredRenderer.DrawSpriteWithMeshAndMatrix(_wheelsData.SpriteSheet, 0, _wheelsMesh, combinedWheelMatrix2,
                Vector4.One, Entity.UsePositionBasedUvs);
        }

        // Carried items lose collision only while the local game player pulls the cart; otherwise
        // these calls turn their collision back on.
        var disablePickups = FollowingId != null && FollowingId.Equals(Globals.Game.Player.Id);
        
        //No collision
        UpdateHeldEntityCollision(ref Carried1, 0, disablePickups);
        UpdateHeldEntityCollision(ref Carried2, 1, disablePickups);
        UpdateHeldEntityCollision(ref Carried3, 2, disablePickups);
        UpdateHeldEntityCollision(ref Carried4, 3, disablePickups);
        UpdateHeldEntityCollision(ref Carried5, 3, disablePickups);
    }

    public override void ReceiveEntityVfxMessage(byte vfx)
    {
        // Code 0 plays the cart start sound; other codes do nothing.
        if (vfx == 0)
        {
            Entity.EmitSoundOneShot("event:/items/Cart/cart_start");
        }
    }

    public override void EntityUnload()
    {
        _audioEvent?.Unload();
        // The event is nulled so Update can create it again lazily if the cart is used later.
        _audioEvent = null;
    }
}
