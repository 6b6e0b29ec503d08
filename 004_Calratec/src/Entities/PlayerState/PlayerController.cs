/*
 * Runs the local player's entity. A state machine is filled by reflection with each concrete
 * PlayerState (other than NullPlayerState) that has a (PlayerController, PlayerStateMachine)
 * constructor, and it receives the per-frame update, render and damage calls, while this class
 * keeps the flags, cooldowns and input results the states share. Lifting attaches locally first
 * and then sends a lifting request; a failed response or a timeout moves the carried entity to the
 * reported carrier or detaches it, and a skip flag lets one SendLifting call pass silently after
 * an attach made without a request. Each frame CheckForInteractions picks and highlights the best
 * interaction, which Interact later carries out. Standing on solid ground records points in a
 * sixteen-slot ring buffer, and staying over the void for more than 0.6 s costs health and moves
 * the player back to one of those points. EntityInitialize or Clone must build the state machine
 * before Update or any state query runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using DorleZa.Shared;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.VFX;
using DorleZa.Shared.Serialization.Attributes;
using ObteRa.Entities.Controllers;
using ObteRa.EventBus;
using ObteRa.MessageModels.PlayerCharacters.ComplexActions;
using Calratec.Accessibility;
using Calratec.ActionInProgress;
using Calratec.CandideUI;
using Calratec.Database;
using Calratec.Entities.Controllers;
using Calratec.Entities.Controllers.Legacy;
using Calratec.Entities.PlayerState.PlayerStates;
using Calratec.Graphics.VFX;
using Calratec.Input;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Services;
using Calratec.GameModels.Systems;
using Calratec.Graphics.Fonts;
using Calratec.Multiplayer;
using Calratec.Multiplayer.Network;
using Calratec.Multiplayer.Services;
using Calratec.Scripts;
using Calratec.Sound;
using Calratec.Toolkit;
using Calratec.World;
using FontStashSharp;
using ImGuiNET;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.ActionInProgress;
using Shared.Analytics;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models;
using Shared.Models.Items;
using Shared.Models.Spells;
using Shared.Models.Interaction;
using Calratec.CalratecUI;

namespace Calratec.Entities.PlayerState;

[DoNotSerialize]
public partial class PlayerController : PlayerAnimationController
{
    public Func<float, EntityWrapper, bool> AttachAndThrowFunctionalityFunc { get; set; }

    /// <summary>
    /// Set when an attach has already been made without a request of its own (TryEnterLiftingState,
    /// Server_ForceEnterLiftingStateAndAttach, the bucket interaction). The next SendLifting call
    /// consumes it: it clears the flag and returns without sending anything.
    /// </summary>
    private bool _skipRequestAttachEntity;
    /// <summary>
    /// Handle of the lifting request in flight; non-null means a response or timeout is still due.
    /// ResetAttachRequest nulls it on a response, on a timeout, before a new request and in
    /// SendDetach. Server_ForceEnterLiftingStateAndAttach does nothing while it is set.
    /// </summary>
    public GetResponseHandler _attachRequest;
    /// <summary>
    /// SendLifting sends nothing while this equals the id it is given; ResetAttachRequest clears it
    /// together with the request handle.
    /// </summary>
    public Guid? _carriedAttachTargetId;

    /// <summary>
    /// Scratch lists kept static so queries do not allocate each call: FindSafeResetPosition fills
    /// ReuseEntityWrappers and GetInteraction fills ReuseInteractionsList. Being static, they are
    /// shared by every PlayerController, clones included, so those methods must not run
    /// concurrently or re-enter each other.
    /// </summary>
    private static readonly List<EntityWrapper> ReuseEntityWrappers = new List<EntityWrapper>();
    private static readonly List<(EntityWrapper Entity, Interaction Interaction, float Score)> ReuseInteractionsList = new List<(EntityWrapper Entity, Interaction Interaction, float Score)>();

    /// <summary>
    /// Subscribes this instance so WeaponAttackState hears about equipment changes. Clone copies
    /// through MemberwiseClone, which does not run this constructor, so a clone adds no
    /// subscription of its own.
    /// </summary>
    public PlayerController()
    {
        EquipmentManager.EquipmentsChanged += EquipmentManagerOnEquipmentsChanged;
    }

    private void EquipmentManagerOnEquipmentsChanged(GameStateEquipmentsChangedArgs args)
    {
        WeaponAttackState.OnEquipmentsChanged(args);
    }

    /// <summary>
    /// Entering a lifting based state will automatically attach the entity, if it's possible.
    /// It will return false if it's not possible, but state will _remain_ unchanged.
    /// </summary>
    public bool TryEnterLiftingState(EntityWrapper entityToLift)
    {
        // Both checks come before TryAttach so a refusal touches neither the state machine nor the
        // attachment. Only NormalState may start lifting, and a player who already carries
        // something is refused.
        if (StateMachine.CurrentStateName != "NormalState" || Entity.CarriedEntity != null) return false; //We could add a lot of vfx explaining why this fails, at each call to this method - but that would suck
        
        if (!Entity.CanAttach(entityToLift))
            return false; //probably immovable

        // Unlike ClientHook_TryEnterLiftingState, this attach is made without the third argument,
        // and a failure ends in a warning and false rather than an exception.
        if (!SharedEntitySystemController.TryAttach(Entity, entityToLift))
        {
            WarningHelper.Warning("Failed attaching entity to local player in TryEnterLiftingState but we should have succeeded. Unexpected :(");
            return false; //Honestly, if this happens, it's probably a bug.
        }

        // Motion of both bodies is zeroed so neither carries momentum into LiftingState.
        entityToLift.Velocity = Vector3.Zero;
        entityToLift.Acceleration = Vector3.Zero;
        Entity.Velocity = Vector3.Zero;
        Entity.Acceleration = Vector3.Zero;
        
        // The attach is already done here, so the next SendLifting call returns without sending a
        // request.
        _skipRequestAttachEntity = true;
        StateMachine.GetAndSetState<LiftingState>();
        return true;
    }
    
    /// <summary>
    /// Looser variant. It checks neither the current state nor an existing carried entity, passes
    /// true to TryAttach, and throws instead of returning false when the attach fails. It leaves
    /// _skipRequestAttachEntity alone, so a later SendLifting still sends a request.
    /// </summary>
    public bool ClientHook_TryEnterLiftingState(EntityWrapper entityToLift)
    {
        if (!Entity.CanAttach(entityToLift)) return false;
        if (!SharedEntitySystemController.TryAttach(Entity, entityToLift, true)) throw new IxbelioDevelopmentException("Failed attaching entity to local player in ClientHook_TryEnterLiftingState");

        entityToLift.Velocity = Vector3.Zero;
        entityToLift.Acceleration = Vector3.Zero;
        Entity.Velocity = Vector3.Zero;
        Entity.Acceleration = Vector3.Zero;
        StateMachine.GetAndSetState<LiftingState>(); 
        return true;
    }
    
    /// <summary>
    /// No-op when the given entity is already carried or while a local lifting request is pending.
    /// Otherwise any current load is detached first, the new entity is attached, and LiftingState
    /// is entered from whatever state is current.
    /// </summary>
    public void Server_ForceEnterLiftingStateAndAttach(EntityWrapper entityToLift)
    {
        if (Entity.CarriedId == entityToLift.Id) return;
        if (Entity.CarriedId != entityToLift.Id && _attachRequest != null) return; //Actually this is a race condition. IF we then fail to attach - that's awful

        // Detaching first frees the player's single carry slot; TryAttach is then expected to
        // succeed and throws if it does not.
        if (Entity.CarriedId != null) SharedEntitySystemController.Detach(Entity);
        if (!SharedEntitySystemController.TryAttach(Entity, entityToLift, true))
            throw new IxbelioDevelopmentException("Failed attaching entity to local player and I don't know what the fuck to do about it");
        
        // This attach did not come from a local request, so the following SendLifting must not
        // send one for it.
        _skipRequestAttachEntity = true;
        entityToLift.Velocity = Vector3.Zero;
        entityToLift.Acceleration = Vector3.Zero;
        Entity.Velocity = Vector3.Zero;
        Entity.Acceleration = Vector3.Zero;
        StateMachine.GetAndSetState<LiftingState>();
    }
    
    /// <summary>
    /// Sends a lifting request for an entity that is already attached locally. The request carries
    /// Entity.CarriedEntity.Id, while carriedId is kept for recovery. On a failed response the
    /// carried entity goes to the carrier named in the response if that entity is known locally;
    /// with no such carrier the player just detaches. On a timeout the player detaches if still
    /// carrying. Both callbacks clear the pending request first.
    /// </summary>
    public void SendLifting(Guid carriedId, EntityAttachPriority priority)
    {
        if (_skipRequestAttachEntity)
        {
            _skipRequestAttachEntity = false;
            return;
        }
        
        if (_carriedAttachTargetId == carriedId) return;
        // Any earlier handle is dropped before the new request replaces it.
        ResetAttachRequest();
        _attachRequest = PlayerActionService.SendRequestLifting(Entity.CarriedEntity.Id, priority, (GetPlayerAttachResponse response) =>
        {
            ResetAttachRequest();
            // A successful response needs no further action; only failures go on to recovery.
            if (!response.Fail) return;
            
            //TryAttach failed. Recover
            if (response.ActualCarrier.HasValue && GameState.TryGetEntity(response.ActualCarrier.Value, out EntityWrapper actualCarrier))
            {
                // If the player has lost the carried entity meanwhile, it is looked up again by
                // the original id and attached to the real carrier with Default priority;
                // otherwise the entity still held is moved to that carrier. For example, if
                // another player already holds a crate this player tried to lift, the crate ends
                // up on that player locally.
                if (Entity.CarriedEntity == null)
                {
                    if (GameState.TryGetEntity(carriedId, out EntityWrapper oldCarried))
                        EntityManager.TryAttach(actualCarrier, oldCarried, EntityAttachPriority.Default);
                }
                else EntityManager.TryAttach(actualCarrier, Entity.CarriedEntity);
            }
            else EntityManager.Detach(Entity);
        }, () =>
        {
            //Timed out
            ResetAttachRequest();
            // On a timeout the load is dropped only if one is still attached.
            if (Entity.CarriedId == null) return;
            EntityManager.Detach(Entity);
        });
    }

    private void ResetAttachRequest()
    {
        _carriedAttachTargetId = null;
        _attachRequest = null;
    }

    /// <summary>
    /// Outcomes of UpdateAndCheckCarriedEntityStatus, in the order its checks run; each value other
    /// than Ok means the player has just been detached.
    /// </summary>
    public enum PlayerCarriedEntityStatus
    {
        Ok,
        PlayerIsMissingCarriedId,
        EntityIsMissingInSystem,
        EntityIsFlaggedRemoved,
        EntityCarrierIsNotSetToPlayer,
        EntityIsNotSetAsMovable,
    }
    
    /// <summary>
    /// Validates the carried entity in a fixed order and stops at the first failed check, which
    /// logs a warning, detaches the player and returns its status. The order matters: CarriedEntity
    /// is read only once CarriedId is known to be set, and Removed, CarrierId and the component
    /// mask are read only after the entity has resolved.
    /// </summary>
    public PlayerCarriedEntityStatus UpdateAndCheckCarriedEntityStatus()
    {
        if (Entity.CarriedId == null)
        {
            WarningHelper.Warning("UpdateAndCheckCarriedEntityStatus: CarriedId was -1");
            EntityManager.Detach(Entity);
            return PlayerCarriedEntityStatus.PlayerIsMissingCarriedId;
        }
        if (Entity.CarriedEntity is not {} carried)
        {
            WarningHelper.Warning($"UpdateAndCheckCarriedEntityStatus: We've lost knowledge of the carried entity with ID {Entity.CarriedId}");
            EntityManager.Detach(Entity);
            return PlayerCarriedEntityStatus.EntityIsMissingInSystem;
        }
        if (carried.Removed)
        {
            WarningHelper.Warning($"UpdateAndCheckCarriedEntityStatus: CarriedEntity has been removed");
            EntityManager.Detach(Entity);
            return PlayerCarriedEntityStatus.EntityIsFlaggedRemoved;
        }
        // The carried entity must point back at this player. A null carrier and another carrier
        // both count as a mismatch; the warning names the other carrier when there is one.
        if (carried.CarrierId != Entity.Id)
        {
            if (carried.CarrierId == null) WarningHelper.Warning($"UpdateAndCheckCarriedEntityStatus: Carried's CarrierId was not set to the player's, but set to null. Desync?");
            else WarningHelper.Warning($"UpdateAndCheckCarriedEntityStatus: Carried's CarrierId was not set to the player's, but set to {carried.CarrierId} ({Entity.System.GetEntityById(carried.CarrierId)}). Desync?");
            EntityManager.Detach(Entity);
            return PlayerCarriedEntityStatus.EntityCarrierIsNotSetToPlayer;
        }
        // TrySendThrowing reads ThrownCastSpellArgs from the Movable component, so an entity that
        // lacks it is dropped here.
        if (!carried.Mask.HasFlags(Component.MovableComponent))
        {
            WarningHelper.Warning($"UpdateAndCheckCarriedEntityStatus: Carried entity has lost its Movable component");
            EntityManager.Detach(Entity);
            return PlayerCarriedEntityStatus.EntityIsNotSetAsMovable;
        }

        return PlayerCarriedEntityStatus.Ok;
    }
    
    /// <summary>
    /// Throws locally first. The analytics count is logged and the throw message sent only when
    /// EntityManager.TryThrow succeeds, so a failed local throw sends nothing and returns false.
    /// The spell arguments come from the thrown entity's Movable component, which must therefore
    /// exist.
    /// </summary>
    public bool TrySendThrowing(EntityWrapper carriedEntity, Vector3 pos, Vector3 throwVelocity)
    {
        if (!EntityManager.TryThrow(Entity, carriedEntity, pos, throwVelocity))
            return false;
        
        PlayerGameState.Analytics.Log($"thrown:{carriedEntity.BaseGuid}", 1, AnalyticsHandler.LogType.Count);
        PlayerActionService.SendThrowing(new PlayerThrowMessage
        {
            TargetEntityId = carriedEntity.Id,
            Velocity = throwVelocity,
            ThrowStartPosition = pos,
            ActionId = 17,
            CastSpellArgs = Entity.System.Movable[carriedEntity.Eid].ThrownCastSpellArgs,
            KillWhenThrownHit = carriedEntity.KillWhenThrown,
        });

        return true;
    }

    /// <summary>
    /// Clears any pending lifting request first, even when nothing is carried. If the carried id
    /// resolves to no entity index, it stops there. Otherwise it detaches locally at the given
    /// position and then sends the detach, with the action id chosen by whether the caller is in
    /// the lifting state.
    /// </summary>
    public void SendDetach(Vector3? carriedPos, bool isInLifting)
    {
        ResetAttachRequest();
        if(Entity.System.GetEntityIndexById(Entity.CarriedId) < 0) return; //No need to tell that we are detaching if we don't have anything anyway
        EntityManager.Detach(Entity, carriedPos);
        if (isInLifting)
        {
            PlayerActionService.SendDetachAction(carriedPos, 11);
        }
        else
        {
            PlayerActionService.SendDetachAction(carriedPos, 18);
        }
    }
    
    /// <summary>
    /// Each attack cast removes the player shield buff aura from the player before the attack count
    /// for the weapon type is logged.
    /// </summary>
    public void OnAttackCast(OnAttackCastArgs args)
    {
        AuraManager.TryRemoveAuraFromEntity("aura:special:player_shield_buff", null, Entity, true);
        //Analytics
        PlayerGameState.Analytics.Log($"attack:{AnalyticsHandler.GetWeaponKey(args.WeaponType)}:count", 1, AnalyticsHandler.LogType.Count);
    }

    //-- Values

    public float AttackCooldown = 0.2f;
    /// <summary>
    /// Starting values of the primary and secondary attack cooldowns; Update lowers both by
    /// Entity.Fdt while they are positive.
    /// </summary>
    public float SecondaryCooldown = 0.2f;
    /// <summary>
    /// Set when a movement key press begins (see CheckMovementKey). It is cleared once the key that
    /// set it, SoftLockKey, stops being the only pressed key on its axis. While it is set, the left
    /// stick does not turn the player.
    /// </summary>
    public bool SoftLockDir;

    /// <summary>
    /// When set, GetInteraction and GetGrabInteraction return null, so nothing is highlighted or
    /// interacted with.
    /// </summary>
    public bool InteractionLock;

    public bool JustDroppedCarried;
    public SuperKeybind SoftLockKey;
    /// <summary>
    /// QueueWeaponSwitch sets the queue flag only while WeaponSwitchCooldown is not positive;
    /// Update counts the cooldown down.
    /// </summary>
    public bool WeaponSwitchQueued;
    public float WeaponSwitchCooldown;
    public const float WeaponSwitchCooldownTime = 1f;
    public const float DashEnergyCost = 40;
    public const string EnergyFailFloatingTextUniqueId = "pc";

    /// <summary>
    /// LockDirection stops keyboard and left-stick input from turning the player. ActionDirection
    /// is the aim taken from the right stick or the mouse, kept apart from Entity.Direction; it is
    /// copied into the facing only when the right stick is used without the left.
    /// </summary>
    public bool LockDirection;
    public float ActionDirection;

    /// <summary>
    /// Null until EntityInitialize or Clone builds it. Update, BeforeRender, the interaction
    /// queries and the Try methods all use it, and only Reset tolerates null.
    /// </summary>
    public PlayerStateMachine StateMachine;
    public readonly WeaponAttackState WeaponAttackState = new WeaponAttackState();

    /// <summary>
    /// Seconds spent over the void since the last reset. UpdateSafeResetPoints zeroes it on solid
    /// ground, and ResetPlayerToSafePosition zeroes it after moving the player.
    /// </summary>
    public float ResetTimer = 0;
    /// <summary>
    /// Most recently recorded safe point. New points closer than 2 units to it are not stored, and
    /// FindSafeResetPosition measures distances from it.
    /// </summary>
    public Vector3? LastSafeResetPoint;
    /// <summary>
    /// Ring buffer of the last sixteen safe points; SafeResetPointIndex is the next slot to write
    /// and wraps from 15 to 0. Slots equal to the zero vector count as empty.
    /// </summary>
    public readonly Vector3[] SafeResetPoints = new Vector3[16];
    public int SafeResetPointIndex = 0;
    private float _hurtSoundTimer = 1f;
    /// <summary>
    /// OnDamaged plays the hit sound only while this is true, and clears it after playing.
    /// </summary>
    private bool _canPlaySound;

    public bool AttackHeldLock;
    public bool AltAttackHeldLock;
    public bool AttackIsFullyCharged;
    
    public bool JustCancelledAction = false;
    public float AttackNewStateTimer;

    /// <summary>
    /// Recomputed by each GetInputMovementDelta call: reset to false, set when the left stick is
    /// only slightly deflected, and forced true by ForceWalk.
    /// </summary>
    public bool IsWalking;
    public bool ForceWalk;
    /// <summary>
    /// Action stored by DoActionInProgress just before it switches to ActionInProgressState.
    /// </summary>
    public AbstractActionInProgress CoolerActionInProgress;

    public float BowChargeTimer = 0;
    public float BowChargeStartTimer = 0;
    public float JavelinChargeTimer = 0;
    public float JavelinChargeStartTimer = 0;

    /// <summary>
    /// The null check means a second initialisation keeps the existing state machine and its
    /// current state instead of building a new one.
    /// </summary>
    public override void EntityInitialize()
    {
        base.EntityInitialize();
        if (StateMachine == null)
        {
            InitializeStateMachine();
        }
    }

    /// <summary>
    /// Builds one instance of each state type found by reflection in the assembly that defines
    /// PlayerState. Candidates are non-abstract classes assignable to PlayerState, except
    /// NullPlayerState, with a public constructor taking exactly (PlayerController,
    /// PlayerStateMachine). A type without that constructor is skipped silently and can never be
    /// entered. Each instance is created through an activator built from the constructor and bound
    /// to this controller and machine.
    /// </summary>
    private void InitializeStateMachine()
    {
        StateMachine = new PlayerStateMachine();
        var states = typeof(PlayerState).Assembly.GetTypes();
        foreach (var type in states)
        {
            if (type.IsClass is false) continue;
            if (type.IsAbstract) continue;
            if (!type.IsAssignableTo(typeof(PlayerState))) continue;
            if (type == typeof(NullPlayerState)) continue;
            
            var constructor = type.GetConstructor(new[] { typeof(PlayerController), typeof(PlayerStateMachine) });
            if (constructor == null) continue;

            ReflectionHelper.ObjectActivator<PlayerState> activator = ReflectionHelper.GetActivator<PlayerState>(constructor);
            
            StateMachine.AddState(activator(this, StateMachine));
        }
        // States are addressed by name strings here and elsewhere in this class (NormalState,
        // PlacingState, SittingState, ActionInProgressState), so these strings must match the
        // names the states are registered under.
        StateMachine.TrySetState("NormalState");
    }

    public override void WorldLoad()
    {
    }

    public override void EntityUnload()
    {
    }

    /// <summary>
    /// Only raises the flag and does not restart the cooldown; a call made during the cooldown is
    /// dropped, not deferred.
    /// </summary>
    public void QueueWeaponSwitch()
    {
        if (WeaponSwitchCooldown > 0)
        {
            return;
        }
        WeaponSwitchQueued = true;
    }

    /// <summary>
    /// Called each frame while falling. After more than 0.6 s off safe ground, the player takes
    /// true damage and is moved back.
    /// </summary>
    public void UpdatePlayerResetTimer()
    {
        ResetTimer += Entity.Fdt;
        // With a 1/60 s step the sum passes 0.6 at about the 37th frame. ResetPlayerToSafePosition
        // zeroes it, so staying over the void repeats the penalty about every 0.6 s.
        if (ResetTimer > 0.6f)
        {
            // True damage of 0.100001 times MaxHealth, with the player as its own attacker;
            // MaxHealth 80 costs about 8.00008.
            SharedCombatHandler.ApplyTrueDamage(Entity, Entity.MaxHealth * 0.100001f, attacker: Entity);

            ResetPlayerToSafePosition();
        }

        // Acceleration is zeroed on every call, so input does not push the player while this timer
        // runs.
        Entity.Acceleration = Vector3.Zero;
    }

    /// <summary>
    /// Records a point only while resting on real ground: within 0.01 of the floor, not standing on
    /// another entity, and with the floor above the void line of minus one tile. Any such frame
    /// also zeroes ResetTimer, even when no point is stored.
    /// </summary>
    public void UpdateSafeResetPoints()
    {
        if (Entity.HeightFromFloor > 0.01f) return;
        
        if (Entity.StandingOnEntityId >= 0) return;

        if (Entity.FloorHeight <= -SharedGlobals.TileSize) return; //void
        
        ResetTimer = 0;

        // Points closer than 2 units to the last one are skipped, so standing still does not fill
        // the buffer with copies.
        if (LastSafeResetPoint != null && Vector3.Distance(LastSafeResetPoint.Value, Entity.Position) < 2) return;

        LastSafeResetPoint = Entity.Position;

        SafeResetPoints[SafeResetPointIndex] = Entity.Position;
        // Increment, then wrap: index 15 becomes 16, which wraps to 0, so the oldest slot is
        // overwritten next.
        SafeResetPointIndex = ++SafeResetPointIndex % SafeResetPoints.Length;
    }

    /// <summary>
    /// Results of the latest CheckForInteractions call, read later by Interact;
    /// NextInteractionHighlightedEntity is the entity whose highlight was set.
    /// </summary>
    public Interaction NextInteraction;
    public Interaction NextGrabInteraction;
    public EntityWrapper NextInteractionHighlightedEntity;
    /// <summary>
    /// Seat and flag stored by TryEnterSittingState just before it switches to SittingState.
    /// </summary>
    public (EntityWrapper Chair, bool SaveBeforeSittingPosition)? ChairEntityCandidateTuple;

    /// <summary>
    /// Refreshes both candidates and highlights the entity of the regular interaction, using the
    /// grab interaction only when there is no regular one. Each call that finds an entity sets its
    /// Highlight to 255.
    /// </summary>
    public void CheckForInteractions()
    {
        NextInteraction = GetInteraction();
        NextGrabInteraction = GetGrabInteraction();

        if (NextInteraction != null)
        {
            NextInteractionHighlightedEntity = NextInteraction.GetEntityOrNull();

            if (NextInteractionHighlightedEntity != null)
                NextInteractionHighlightedEntity.Highlight = 255;
        }
        else if (NextGrabInteraction != null)
        {
            NextInteractionHighlightedEntity = NextGrabInteraction.GetEntityOrNull();

            if (NextInteractionHighlightedEntity != null)
                NextInteractionHighlightedEntity.Highlight = 255;   
        }
    }

    //Trigger on interact, with bool for if input was a repeat.
    public bool Interact(bool repeated, bool grabInteraction = false)
    {
        // While a controller is driving the UI, interaction input belongs to the UI and is
        // ignored.
        if (CandideUiSystem.ControllerEnabled && ControllerUiInputSystem.IsFocusingUi)
            return false;

        var interaction = grabInteraction ? NextGrabInteraction : NextInteraction; //Gets next interaction based on interaction or grab interaction

        if (interaction == null)
            return false;

        //do interaction
        switch (interaction.Type)
        {
            // These fire only on the first press, only for controllable entities, and only while
            // DialogueBlockState is below 1; in any other case the switch falls through to the
            // final false. The interaction is sent before the local OnInteract runs.
            case InteractionType.Fake:
            case InteractionType.Entity:
            case InteractionType.Switch:
                if (!repeated)
                {
                    EntityWrapper interactionEntity = interaction.GetEntity();

                    if (!interactionEntity.Mask.HasFlags(Component.ControllableComponent))
                    {
                        return false;
                    }
                
                    if (LuaMethods.DialogueBlockState < 1) //Disable interactions when dialogues force stop player movement.
                    {
                        EntityService.SendEntityInteract(interactionEntity.Id, interaction.InteractionWorldId);

                        interactionEntity.Controller.OnInteract(Entity);
                        return true;
                    }
                }
                break;
            // Repair starts even on repeated input.
            case InteractionType.Repair:
                RepairActionInProgress.StartRepair(interaction.GetEntity(), Entity);
                return true; //Do not shake. Just stand there until done.
            // A construction step fires only on the first press.
            case InteractionType.ConstructionSite:
                {
                    if (!repeated)
                    {
                        ConstructionSitesManager.EntityDoConstructConstructionSite(Entity);

                        return true;
                    }
                    break;
                }
            // Crops are harvested even on repeated input, as long as the target really is a
            // ClientCropModel.
            case InteractionType.Crop:
                {
                    if (interaction.InteractionTarget is not ClientCropModel crop)
                        return false;

                    CropManager.HarvestCrop(crop);

                    return true;
                }
            // Needs a carried bucket. A target that is not a BucketInteractionTarget still returns
            // true, which consumes the press. A target without an entity fills the bucket straight
            // from the ground resource; a target with an entity passes the press to that entity's
            // OnInteract. Afterwards the player is stopped and LiftingState is entered again
            // without a new lifting request.
            case InteractionType.Container:
                if (!repeated)
                {
                    if (Entity.CarriedEntity?.Controller is not BucketController bucketController)
                    {
                        return false;
                    }
                    if (interaction.InteractionTarget is not BucketInteractionTarget interactionTarget)
                    {
                        return true;
                    }
                    if (interactionTarget.InteractionEntity == null)
                    {
                        bucketController.SetContentType(interactionTarget.ContentType, interactionTarget.ResourceId);
                    }
                    else
                    {
                        interactionTarget.InteractionEntity.Controller.OnInteract(Entity);
                    }
                    Entity.Acceleration = Vector3.Zero;
                    Entity.Velocity = Vector3.Zero;
                    _skipRequestAttachEntity = true;
                    // Entering the state may change the facing, so the direction is saved before
                    // SetState and restored after it.
                    float direction = Entity.Direction;
                    StateMachine.SetState<LiftingState>();
                    Entity.Direction = direction;
                    return true;
                }
                break;
            // Throws the carried bucket from its own position along the facing, with a velocity
            // built from the facing vector and scaled by TileSize * 8. OnThrowing is called
            // whatever TrySendThrowing returns.
            case InteractionType.ThrowContainer:
                if (!repeated)
                {
                    if (Entity.CarriedEntity?.Controller is not BucketController bucketController)
                    {
                        return false;
                    }
                    
                    TrySendThrowing(bucketController.Entity, bucketController.Entity.Position, (VectorExtension.DirectionToVector2(Entity.Direction).ToVector3Xyz(-3) * SharedGlobals.TileSize * 8));
                    
                    OnThrowing();
                    
                    return true; //Throw container
                }
                break;
        }
        
        return false;
    }

    /// <summary>
    /// Returns a switch to grab, or null under the same gates as GetInteraction. First, a radius-4
    /// circle 8 units ahead, from foot height to 24 above, is searched for switches that are not
    /// areas; the first hit in query order wins. Only after that is a radius-1 circle at the player
    /// searched for switch areas, which get the current world's id instead of the query's.
    /// </summary>
    private Interaction GetGrabInteraction()
    {
        if (PlayerControllerKeyBinds.StopReadingInput) return null;
        if (InteractionLock) return null;
        if (CandideUiSystem.ControllerEnabled && ControllerUiInputSystem.IsFocusingUi) return null;

        if (StateMachine.CurrentStateName == "PlacingState") return null;

        var meleePos = Entity.Position.ToVector2() + VectorExtension.DirectionToOrthonormalVector(Entity.Direction) * 8;

        foreach (var (entity, worldId) in WorldHandler.GetEntitiesTouchingCircleAreaForInteract(meleePos, 4, Entity.Position.Z, Entity.Position.Z+24))
        {
            if (entity.Mask.HasFlags(Component.InteractableComponent) && entity.InteractionType == InteractionType.Switch
                && !entity.IsInteractionArea)
            {
                return new Interaction(InteractionType.Switch, entity, worldId);   
            }
        }
        
        foreach (var entity in WorldHandler.GetEntitiesTouchingCircleArea(Entity.Position2, 1, Entity.Position.Z - SharedGlobals.TileSize/2f, Entity.Position.Z + (SharedGlobals.TileSize + SharedGlobals.TileSize/2f)))
        {
            if (entity.Mask.HasFlags(Component.InteractableComponent) && entity.InteractionType == InteractionType.Switch && entity.IsInteractionArea)
            {
                return new Interaction(InteractionType.Switch, entity, GameState.CurrentWorld.Id);
            }
        }

        return null;
    }
    
    /// <summary>
    /// Picks one interaction by fixed priority: a bucket action from the ground, then Fake entities
    /// in a wide zone ahead, then the best-scored nearby entity or area, then a grown crop, then a
    /// buildable construction site, else null. Each stage returns as soon as it finds something, so
    /// a bucket action hides every entity behind it.
    /// </summary>
    public Interaction GetInteraction()
    {
        if (PlayerControllerKeyBinds.StopReadingInput) return null;
        if (InteractionLock) return null;
        if (CandideUiSystem.ControllerEnabled && ControllerUiInputSystem.IsFocusingUi) return null;

        if (StateMachine.CurrentStateName == "PlacingState") return null;

        // meleePos is half a tile ahead along the 8-way facing, and nextTile2 is the player's tile
        // plus that facing rounded to a tile step. The bucket checks use the former and the crop
        // check the latter.
        var direction = Entity.Direction.DirectionTo8DirVector();

        var nextTileV2 = Vector2.Round(direction);
        var nextTile = nextTileV2.ToPoint();

        var meleePos = Entity.Position.ToVector2() + direction * (SharedGlobals.TileSize / 2);

        var playerTile = (Entity.Position.ToVector2() / SharedGlobals.TileSize).ToPoint();

        var nextTile2 = playerTile + nextTile;
        var bucketController = Entity.CarriedEntity?.Controller as BucketController;
        // An empty bucket checks the player's tile and the tile under meleePos for, in order,
        // clay, then ash, then a well. Each target uses the FilledWater content type and differs
        // only in its resource id.
        if (bucketController != null)
        {
            if (bucketController.Content == BucketEntityHelperShared.BucketContentType.Empty)
            {
                // Without an exterior world loaded, carrying a bucket makes the whole query return
                // null and skips the entity stages below.
                if (ExteriorWorldHandler.World == null) return null;
                var playerPos = ExteriorWorldHandler.World.WorldToTilePosition(Entity.Position.ToVector2());
                var nextTilePos = ExteriorWorldHandler.World.WorldToTilePosition(meleePos);
                var playerTileData = GameState.WorldTiles[playerPos.X, playerPos.Y];
                var nextTileData = GameState.WorldTiles[nextTilePos.X, nextTilePos.Y];

                bool playerOnClay = playerTileData.Ground is WorldTile.GroundType.Clay or WorldTile.GroundType.ClayDirty;
                bool nextOnClay = playerOnClay || nextTileData.Ground is WorldTile.GroundType.Clay or WorldTile.GroundType.ClayDirty;

                if (playerOnClay || nextOnClay)
                {
                    return new Interaction(InteractionType.Container, new BucketInteractionTarget()
                    {
                        ResourceId = "resource:clay",
                        ContentType = BucketEntityHelperShared.BucketContentType.FilledWater
                    }, default(Guid));
                }

                bool playerHasAsh = playerTileData.Ground is WorldTile.GroundType.Ash;
                bool atPosHasAsh = playerHasAsh || nextTileData.Ground is WorldTile.GroundType.Ash;
                if (playerHasAsh || atPosHasAsh)
                {
                    return new Interaction(InteractionType.Container, new BucketInteractionTarget()
                    {
                        ResourceId = "resource:ash",
                        ContentType = BucketEntityHelperShared.BucketContentType.FilledWater
                    }, default(Guid));
                }

                if (playerTileData.Structure == WorldTile.StructureType.Well || nextTileData.Structure == WorldTile.StructureType.Well)
                {
                    return new Interaction(InteractionType.Container, new BucketInteractionTarget()
                    {
                        ResourceId = "resource:water",
                        ContentType = BucketEntityHelperShared.BucketContentType.FilledWater
                    }, default(Guid));
                }
            }
            else if(bucketController.Content == BucketEntityHelperShared.BucketContentType.FilledWater && bucketController.Parameters.GetString("bucket_content_resource_id", null) == "resource:water")
            {
                // A bucket holding water whose resource id is resource:water offers ThrowContainer
                // when the player's tile or the tile under meleePos is water or coast water. Other
                // contents fall through to the entity stages.
                if (ExteriorWorldHandler.World == null) return null;
                var playerPos = ExteriorWorldHandler.World.WorldToTilePosition(Entity.Position.ToVector2());
                var nextTilePos = ExteriorWorldHandler.World.WorldToTilePosition(meleePos);
                var playerTileData = GameState.WorldTiles[playerPos.X, playerPos.Y];
                var nextTileData = GameState.WorldTiles[nextTilePos.X, nextTilePos.Y];

                bool playerOnWater = playerTileData.Ground is WorldTile.GroundType.Water or WorldTile.GroundType.CoastWater;
                bool nextOnWater = playerOnWater || nextTileData.Ground is WorldTile.GroundType.Water or WorldTile.GroundType.CoastWater;

                if (playerOnWater || nextOnWater)
                {
                    return new Interaction(InteractionType.ThrowContainer, null, default(Guid));
                }
            }
        }
        
        // Fake interactions are searched in a radius-32 circle centred 16 units ahead, from three
        // tiles below to one and a half tiles above the player. An entity no lower than 2 units
        // below the player is skipped when its centre is more than 24 units away, so distant ones
        // count only when lower. The first controllable one whose controller offers an interaction
        // wins, unscored and without its world id set.
        foreach (var (entity, worldId) in WorldHandler.GetEntitiesTouchingCircleAreaForInteract(Entity.Position.ToVector2() + direction * 16, 32, Entity.Position.Z - SharedGlobals.TileSize*3, Entity.Position.Z + (SharedGlobals.TileSize + SharedGlobals.TileSize / 2)))
        {
            if (entity.Mask.HasFlags(Component.InteractableComponent) && entity.InteractionType == InteractionType.Fake && !(entity.Position.Z >= Entity.Position.Z - 2 && Vector2.Distance(Entity.Position2, entity.Position2) > 24))
            {
                if (entity.Mask.HasFlags(Component.ControllableComponent))
                {
                    var interaction = entity.Controller.GetInteraction(Entity);

                    if (interaction != null)
                    {
                        return interaction;
                    }
                }
            }
        }
        
        // The shared static list gathers candidates with a score; lower is better.
        List<(EntityWrapper Entity, Interaction Interaction, float Score)> interactionsToAdjustHighlightWith = ReuseInteractionsList;
        interactionsToAdjustHighlightWith.Clear();

        // Candidates are non-switch, non-area interactables within 10 units of meleePos.
        // Controllable ones may decline by returning null and get the query's world id; the others
        // get a plain Entity interaction.
        foreach (var (entity, worldId) in WorldHandler.GetEntitiesTouchingCircleAreaForInteract(meleePos, 10, Entity.Position.Z, Entity.Position.Z + (SharedGlobals.TileSize + SharedGlobals.TileSize / 2)))
        {
            if (entity.Mask.HasFlags(Component.InteractableComponent) && entity.InteractionType != InteractionType.Switch && !entity.IsInteractionArea)
            {
                Interaction interaction;
                
                if (entity.Mask.HasFlags(Component.ControllableComponent))
                {
                    interaction = entity.Controller.GetInteraction(Entity);
                    if (interaction == null)
                    {
                        continue;
                    }
                    interaction.InteractionWorldId = worldId;
                }
                else
                {
                    interaction = new Interaction(InteractionType.Entity, entity, worldId);
                }
                
                var nearestBoundingBoxPoint = entity.Shape.GetBoundingBoxRectangle(entity.Position2).GetClosestPointOnRect(meleePos) - meleePos;
                // The score is the distance from meleePos to the entity's bounding box, plus 0.1
                // times the centre distance weighted by 2 minus the cosine to the facing. Example:
                // a box touching meleePos with its centre 8 away straight ahead gives 0 + 8 * 0.1
                // * (2 - 1) = 0.8; the same distances with the entity off to the side (cosine 0)
                // give 1.6.
                var score = nearestBoundingBoxPoint.Length() + Vector2.Distance(entity.Position2, meleePos) * 0.1f * (2 - Vector2.Dot((entity.Position2 - Entity.Position2).NormalizeReturnSafe(), VectorExtension.DirectionToVector2(Entity.Direction)));

                interactionsToAdjustHighlightWith.Add((entity, interaction, score));
            }
        }

        // Interaction areas the player stands in get a fixed score of 5, so they win only when
        // every scored entity is at 5 or worse.
        foreach (var (entity, worldId) in WorldHandler.GetEntitiesTouchingCircleAreaForInteract(Entity.Position.ToVector2(), 1, Entity.Position.Z - 8, Entity.Position.Z + (SharedGlobals.TileSize + 8)))
        {
            if (entity.Mask.HasFlags(Component.InteractableComponent) && entity.InteractionType != InteractionType.Switch && entity.IsInteractionArea)
            {
                Interaction interaction;
                if (entity.Mask.HasFlags(Component.ControllableComponent))
                {
                    interaction = entity.Controller.GetInteraction(Entity);
                    if (interaction == null)
                    {
                        continue;
                    }
                    interaction.InteractionWorldId = worldId;
                }
                else
                {
                    interaction = new Interaction(InteractionType.Entity, entity, worldId);
                }

                interactionsToAdjustHighlightWith.Add((entity, interaction, 5));
            }
        }

        if (interactionsToAdjustHighlightWith.Count > 0)
        {
            (EntityWrapper Entity, Interaction Interaction, float Score) bestInteraction = interactionsToAdjustHighlightWith.First();

            foreach (var currentElement in interactionsToAdjustHighlightWith)
            {
                // With <=, a later candidate wins a tie; areas are added last, so an area beats an
                // entity scored exactly 5.
                if (currentElement.Score <= bestInteraction.Score)
                {
                    bestInteraction = currentElement;
                }
            }
            
            // The list is emptied before returning so the static list holds no entity references
            // between calls.
            interactionsToAdjustHighlightWith.Clear();

            return bestInteraction.Interaction;
        }

        // Crops are checked only in exterior mode, on the player's tile first and then on
        // nextTile2, and only a grown crop is offered.
        if (WorldHandler.Mode == (WorldHandler.WorldMode.Exterior))
        {
            if (GameState.Crops.TryGetValue(playerTile, out var crop) ||
                    GameState.Crops.TryGetValue(nextTile2, out crop))
            {
                if (crop.IsGrown)
                {
                    return new Interaction(InteractionType.Crop, crop, default(Guid)); 
                }
            }
        }

        // The last fallback is the closest construction site, used only when its CanBuild state is
        // Valid.
        if (ConstructionSitesSystem.ClosestConstructionSite is
                { CanBuild: ConstructionHelper.ConstructionValidEnum.Valid })
        {
            return new Interaction(InteractionType.ConstructionSite, ConstructionSitesSystem.ClosestConstructionSite, default(Guid));
        }
        
        return null;
    }

    /// <summary>
    /// True when the entity lies within 60 degrees of the facing (dot product of the unit vectors
    /// above 0.5) and the two bounding boxes are at most 8 units apart edge to edge. The angle test
    /// uses full 3D positions, so a height difference lowers the dot product.
    /// </summary>
    public bool EntityIsInFrontOfPlayer2D(EntityWrapper entity)
    {
        var c = VectorExtension.DirectionToVector3(GetIntDirection());

        var toOther = entity.Position - Entity.Position;
        c.Normalize();
        toOther.Normalize();

        Vector3.Dot(ref c, ref toOther, out var dot);
        if (dot <= 0.5) return false;
        return CollisionHelper.GetEdgeToEdgeVector2(Entity.Position2, Entity.Shape.BoundingBox, entity.Position2, entity.Shape.BoundingBox).Length() <= 8;
    }

    /// <summary>
    /// True whenever the player is 6 or more units from the floor height, above it or below it.
    /// </summary>
    public bool PlayerIsAboutToFall()
    {
        return Math.Abs(Entity.Position.Z - Entity.FloorHeight) >= 6;
    }

    /// <summary>
    /// Starts an action only from NormalState, PlacingState or CarryState; any other state ignores
    /// the call. A carried entity is dropped first: for a construction action it is offset along
    /// the normalized direction toward the site's centre, otherwise it lands at the player's
    /// position. The action is then stored and ActionInProgressState entered.
    /// </summary>
    public override void DoActionInProgress(AbstractActionInProgress actionInProgress)
    {
        if (StateMachine.CurrentState is not (NormalState or PlacingState or CarryState))
        {
            return;
        }

        if (StateMachine.CurrentState is CarryState carryState)
        {
            if (actionInProgress is ConstructActionInProgress constructActionInProgress)
            {
                ConstructionSite constructionSite = constructActionInProgress.ConstructionSite;
                Vector2 direction = ((constructionSite.AreaTopLeft + constructionSite.AreaBottomRight) / 2 - Entity.Position2).NormalizeReturnSafe();

                carryState.Drop(Entity.Position + direction.ToVector3Xy());
            }
            else
            {
                carryState.Drop(Entity.Position);
            }
        }

        CoolerActionInProgress = actionInProgress;
        StateMachine.TrySetState("ActionInProgressState");
    }
    
    /// <summary>
    /// Allowed from NormalState or PlacingState, so an active placement can be restarted with new
    /// parameters. The preview render arguments are generated before the state receives the
    /// parameters.
    /// </summary>
    public bool TryEnterPlacingState(PlacingStateParameters parameters)
    {
        if (StateMachine.CurrentState is not (NormalState or PlacingState))
        {
            return false;
        }

        parameters.GenerateRenderingPreviewArgs();
        StateMachine.GetAndSetState<PlacingState>().SetParameters(parameters);
        
        return true;
    }

    /// <summary>
    /// Builds this frame's movement vector and updates facing and aim. With a controller, the right
    /// stick sets ActionDirection and the left stick gives the delta; the left stick also turns the
    /// player unless a direction lock is on, and the right stick alone turns the player to its aim.
    /// With the mouse, only ActionDirection follows the cursor. Keyboard keys are added afterwards
    /// in every case.
    /// </summary>
    public Vector2 GetInputMovementDelta()
    {
        IsWalking = false;
        if (PlayerControllerKeyBinds.StopReadingInput) return Vector2.Zero;
        var delta = Vector2.Zero;

        if (ControllerInputManager.IsUsingController)
        {
            if (InputManager.RightThumbActive)
                ActionDirection = ((float)InputManager.LastNonZeroRightThumbAngle).AngleToDirection();

            if (InputManager.LeftThumbActive)
            {
                delta = InputManager.LeftThumbVector;
                // This is a squared length, so a threshold t means any stick deflection below the
                // square root of t counts as walking.
                IsWalking = delta.LengthSquared() < ShouldPlayStopAnimationRunningTimerThreshold;
            }
            else if (InputManager.RightThumbActive) //If only using right thumb
            {
                Entity.Direction = ActionDirection;
            }

            if (!SoftLockDir && !LockDirection &&
                InputManager.LeftThumbActive) Entity.Direction = delta.To8Direction();
        }
        else if (InputManager.MouseActive) //Do not change direction with mouse if using controller
        {
            ActionDirection = ((float)InputManager.GetMouseAngleFromEntity(Entity)).AngleToDirection();
        } 
        else if (SoftLockKey == null)
        {
            // With neither stick nor mouse active and no key holding the soft lock, the lock is
            // released.
            SoftLockDir = false;
        }

        CheckMovementKeys(ref delta);
        if (ForceWalk) IsWalking = true;
        return delta;
    }

    /// <summary>
    /// Each axis is tested from both sides, and a key adds only while its opposite is up, so
    /// pressing both keys of an axis cancels it. Up and right together give (1, -1), unnormalized;
    /// negative Y is up. The facing follows any non-zero result unless LockDirection is set.
    /// </summary>
    public void CheckMovementKeys(ref Vector2 delta)
    {
        CheckMovementKey(Keybinds.MoveUp, Keybinds.MoveDown, ref delta, y: -1);
        CheckMovementKey(Keybinds.MoveLeft, Keybinds.MoveRight, ref delta, -1);
        CheckMovementKey(Keybinds.MoveDown, Keybinds.MoveUp, ref delta, y: 1);
        CheckMovementKey(Keybinds.MoveRight, Keybinds.MoveLeft, ref delta, 1);
        if (delta != Vector2.Zero && !LockDirection)
            Entity.Direction = delta.To8Direction();
    }

    /// <summary>
    /// While no soft lock is active, the first key that starts movement takes the lock. When that
    /// key stops counting, by release or because its opposite is pressed, the lock is cleared, but
    /// SoftLockKey still names that key.
    /// </summary>
    public void CheckMovementKey(SuperKeybind key, SuperKeybind counterKey, ref Vector2 delta, float x = 0, float y = 0)
    {
        if (PlayerControllerKeyBinds.StopReadingInput) return;
        if (key.Down() && counterKey.Up())
        {
            if (!SoftLockDir)
            {
                SoftLockDir = true;
                SoftLockKey = key;
            }

            delta.X += x;
            delta.Y += y;
        }
        else if (SoftLockKey == key)
        {
            SoftLockDir = false;
        }
    }


    /// <summary>
    /// True only when the cursor is over neither the game GUI nor an ImGui window and nothing is
    /// being dragged in either UI system.
    /// </summary>
    public bool MouseClicksAvailable()
        => !Globals.Game.ModeManager.IsMouseOverGui &&
           CandideExtendedInteractionsHandler.DraggedContent == null &&
           MouseUiInputSystem.DraggedElement == null &&
           !ImGuiAssist.MouseIsOverImgui();

    /// <summary>
    /// Debug panel. Most inputs bind by ref into the entity system's General component, so edits
    /// write straight to the live entity. The tile position is a local copy, so editing it changes
    /// nothing.
    /// </summary>
    public void CreatePlayerImGui()
    {
        Vector3 p = Entity.System.General[Entity.Eid].Position / SharedGlobals.TileSize;
        ImGui.PushItemWidth(300);
        ImGui.Text("State: " + StateMachine.CurrentStateName);
        ImGui.Text("Animation State: " + AnimationStateMachine.CurrentState.StateName);
        ImGui.Text($"Animation TimeScale: {AnimationStateMachine.CurrentState.TimeScale}");
        ImGui.Text($"Direction: {GetIntDirection()} {Entity.Direction}");
        ImGui.Text($"Speed: {Entity.System.General[Entity.Eid].Velocity.Length():0.00}");
        ImGuiAssist.InputFloat("Position", ref Entity.System.General[Entity.Eid].Position);
        ImGuiAssist.InputFloat("Tile position", ref p);
        ImGui.InputFloat("FloorHeight", ref Entity.System.General[Entity.Eid].FloorHeight);
        ImGuiAssist.InputFloat("Velocity", ref Entity.System.General[Entity.Eid].Velocity);
        ImGuiAssist.InputFloat("Acceleration", ref Entity.System.General[Entity.Eid].Acceleration);
        ImGui.InputFloat("GravityScale", ref Entity.System.General[Entity.Eid].GravityScale);
        ImGui.InputDouble("Friction", ref Entity.System.General[Entity.Eid].Friction, 0, 0, "%.24f");
        ImGui.InputDouble("AirFriction", ref Entity.System.General[Entity.Eid].AirFriction, 0, 0, "%.24f");
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        // The current state sees every hit first, including zero and fully blocked ones. The rest
        // runs only when more damage was taken than blocked; for example, 10 taken with 10 blocked
        // stops here.
        StateMachine.CurrentState.OnDamaged(damageResult);

        if (damageResult.TotalDamageTaken == 0) return;
        if (damageResult.TotalDamageTaken <= damageResult.BlockedDamage) return;

        ServerPlayerEntityController.OnDamaged_Shared(Entity, damageResult);
        Globals.Game.ModeManager.OnPlayerDamaged(damageResult);
        // The hit sound needs _canPlaySound and is skipped for map crumble damage.
        if (_canPlaySound && damageResult.DamageVfx.Type != DamageVfxType.MapCrumble)
        {
            SoundPlayer.PlayEventOneShot("event:/player/damage/player_hit");
            _canPlaySound = false;
        }

        Globals.Game.Healthbar.Damaged(damageResult.TotalDamageTaken);
        
        //Big attack vfx
        var didTakeBigAttack = damageResult.TotalDamageTaken >= Entity.MaxHealth / 2;
        // A hit of at least half of MaxHealth counts as big. PowerDown plays the damaged
        // animation, MapCrumble plays nothing, and any other type plays the big-hit effects only
        // when the hit was big.
        switch (damageResult.DamageVfx.Type)
        {
            case DamageVfxType.PowerDown:
                VfxPlayer.PlayAnimation(VfxSpritesAnimationDataBase.GetVfxSpritesAnimation("damaged"), Entity);
                break;
            case DamageVfxType.MapCrumble:
                break;
            default:
                if (didTakeBigAttack)
                {
                    SoundPlayer.PlayEventOneShot("event:/player/damage/player_massive_damage");
                    VfxPlayer.PlayAnimation(VfxSpritesAnimationDataBase.GetVfxSpritesAnimation("player:on_damage_slash"), Entity);
                    // The big-hit animation is one red flash frame followed by fifteen sprite
                    // frames of Duration 1, five from each of the three sheets, in the order the
                    // SpriteSheets array lists them.
                    List<VfxSpritesAnimationFrame> itemsList = new List<VfxSpritesAnimationFrame>()
                    {
                        new VfxSpritesAnimationFrame {Duration = 1, Flash = new VfxFlashModel{Duration = 15, Color = new Vector4(1, 0.2f, 0.2f, 1)}},
                    };
                    
                    // The counter runs across all three loops, so the scale keeps growing: 0.8 on
                    // the first sprite frame, 0.8125 on the second, and 0.8 + 14 * 0.0125 = 0.975
                    // on the fifteenth.
                    int itemsFirstWaveCounter = 0;
                    float itemsFirstWaveScaleIncrease = 0.0125f;
                    for (int i = 0; i < 5; i++)
                    {
                        itemsList.Add(new VfxSpritesAnimationFrame()
                        {
                            Duration = 1,
                            Sprites = new []
                            {
                                new VfxSpritesAnimationSprite()
                                {
                                    Angle = 0,
                                    Flip = false,
                                    Scale = 0.8f + itemsFirstWaveCounter++ * itemsFirstWaveScaleIncrease,
                                    Frame = 0,
                                    Is3D = false,
                                    IsHorizontalPlane = false,
                                    Offset = Vector3.Zero,
                                    Opacity = 1,
                                    SpriteSheetIndex = 0
                                },
                            }
                        });
                    }
                    for (int i = 0; i < 5; i++)
                    {
                        itemsList.Add(new VfxSpritesAnimationFrame()
                        {
                            Duration = 1,
                            Sprites = new []
                            {
                                new VfxSpritesAnimationSprite()
                                {
                                    Angle = 0,
                                    Flip = false,
                                    Scale = 0.8f + itemsFirstWaveCounter++ * itemsFirstWaveScaleIncrease,
                                    Frame = 0,
                                    Is3D = false,
                                    IsHorizontalPlane = false,
                                    Offset = Vector3.Zero,
                                    Opacity = 1,
                                    SpriteSheetIndex = 1
                                },
                            }
                        });
                    }
                    for (int i = 0; i < 5; i++)
                    {
                        itemsList.Add(new VfxSpritesAnimationFrame()
                        {
                            Duration = 1,
                            Sprites = new []
                            {
                                new VfxSpritesAnimationSprite()
                                {
                                    Angle = 0,
                                    Flip = false,
                                    Scale = 0.8f + itemsFirstWaveCounter++ * itemsFirstWaveScaleIncrease,
                                    Frame = 0,
                                    Is3D = false,
                                    IsHorizontalPlane = false,
                                    Offset = Vector3.Zero,
                                    Opacity = 1,
                                    SpriteSheetIndex = 2
                                },
                            }
                        });
                    }
                    VfxSpritesAnimationModel itemsHit = new VfxSpritesAnimationModel();
                    itemsHit.SpriteSheets = new SpriteSheet[]
                    {
                        Content.SpriteSheet("media/combat/player_hit2"),
                        Content.SpriteSheet("media/combat/player_hit3"),
                        Content.SpriteSheet("media/combat/player_hit4"),
                    };
                    itemsHit.Frames = itemsList.ToArray();
                    VfxPlayer.PlayAnimation(itemsHit, Entity);
                } 
                break;
        }
    }

    /// <summary>
    /// Resets the health bar and clears every safe point, then returns the state machine to
    /// NormalState if it exists. SafeResetPointIndex is kept, so recording resumes at the same
    /// slot.
    /// </summary>
    public void Reset()
    {
        Globals.Game.Healthbar.Reset();
        Array.Clear(SafeResetPoints, 0, SafeResetPoints.Length);
        LastSafeResetPoint = null;
        if (StateMachine == null) return;
        StateMachine.SetState<NormalState>();
    }

    /// <summary>
    /// Collects each stored point where the player would not overlap an entity that shares a
    /// collision group and whose height span overlaps the player's. From those it picks the point
    /// whose distance from LastSafeResetPoint (or the current position) is closest to one tile,
    /// with the penalty doubled for points nearer than a tile. Returns null when no point
    /// qualifies.
    /// </summary>
    public Vector3? FindSafeResetPosition()
    {
        Vector3 comparisonPoint = LastSafeResetPoint ?? Entity.Position;

        List<Vector3> safevectorlist = new List<Vector3>();
        for (int i = 0; i <= SafeResetPoints.Length; i++)
        {
            // Steps back from the write index with a wrapping modulo: first the slot due to be
            // overwritten, then the newest and the older ones.
            int index = MathExtension.Mod(SafeResetPointIndex - i, SafeResetPoints.Length);
            if (SafeResetPoints[index] != default)
            {
                var point = SafeResetPoints[index];
                bool foundIntersection = false;
                ReuseEntityWrappers.Clear();
                Entity.System.GetEntitiesTouchingCollision(Entity.Shape, point.ToVector2(), ReuseEntityWrappers);
                foreach (var other in ReuseEntityWrappers)
                {
                    // A point is rejected only if an entity touching the player's shape there
                    // shares a collision group bit and overlaps the span from point.Z to point.Z
                    // plus the player's collision height.
                    if ((other.CollisionGroupMask & Entity.CollisionGroupMask) != CollisionMasks.None && IntervalHelper.IntervalOverlap(point.Z, point.Z + Entity.CollisionHeight, other.PositionZ, other.PositionZ + other.CollisionHeight))
                    {
                        foundIntersection = true;
                    }
                }
                if (!foundIntersection)
                {
                    safevectorlist.Add(point);
                }
            }
        }

        // With TileSize 16, a point 10 away scores |10 - 16| * 2 = 12, one 22 away scores 6, and
        // one exactly 16 away scores 0. OrderBy is stable, so tied points keep their buffer order.
        var closest = safevectorlist.OrderBy((spot) => { float dist = Vector3.Distance(comparisonPoint, spot); float distFromSixteen = Math.Abs(dist - SharedGlobals.TileSize); if (dist < SharedGlobals.TileSize / 1) distFromSixteen *= 2; return distFromSixteen; }).FirstOrDefault();
        //Get the closest point who is at least sixteen units away from the players current position. This prevents the player from getting any less hurt by walking back a couple units.
        if (closest != default) return closest;

        // FirstOrDefault on an empty list yields the zero vector, which the check above turns into
        // null.
        return null;
    }

    /// <summary>
    /// Moves the player to the chosen point, fixes the floor height and stops motion; with no
    /// point, the player stays where they are. ResetTimer is zeroed in both cases, so staying over
    /// the void brings the next penalty only after another 0.6 s. A short flash with an all-zero
    /// colour plays on the player either way.
    /// </summary>
    public void ResetPlayerToSafePosition()
    {
        var position = FindSafeResetPosition();
        if (position != null) //Not much more we can do man.
        {
            Entity.Position = position.Value;
            Entity.FixFloorHeight();
            Entity.Velocity = Vector3.Zero; //Avoid go back to fall.
        }
        ResetTimer = 0;

        var options = new VfxSpritesAnimationModel();
        options.Frames = new[]
        {
            new VfxSpritesAnimationFrame() { Duration = 5, Flash = new VfxFlashModel() { Duration = 5, Color = new Vector4(0, 0, 0, 0) } },
        };
        VfxPlayer.PlayAnimation(options, Entity);
    }

    /// <summary>
    /// Refuses a null seat, any state other than NormalState, and a seat that is itself carrying
    /// something. Otherwise it stores the seat, stops the player and switches to SittingState.
    /// </summary>
    public bool TryEnterSittingState(EntityWrapper entityToSitOn, bool saveBeforeSittingPosition = false)
    {
        if (entityToSitOn == null) return false;
        if (StateMachine.CurrentStateName != "NormalState") return false;
        if (entityToSitOn.CarriedId != null)
        {
            return false;
        }

        ChairEntityCandidateTuple = (entityToSitOn, saveBeforeSittingPosition);
        Entity.Velocity = Vector3.Zero;
        Entity.Acceleration = Vector3.Zero;
        StateMachine.GetAndSetState<SittingState>();
        return true;
    }

    /// <summary>
    /// The cast relies on the state named SittingState being a SittingState instance.
    /// </summary>
    public bool TryLeaveSittingState()
    {
        if (StateMachine.CurrentStateName != "SittingState") return false;

        ((SittingState)StateMachine.CurrentState).ForceLeave();
        return true;
    }

    /// <summary>
    /// Returns false only when an equipped phoenix feather is used, which also needs the
    /// phoenix_Feather flag: one feather is expended and the protection spell is cast at the
    /// player, and only the first such trinket found is used. Every other case, a null damage
    /// result included, returns true.
    /// </summary>
    public override bool OnOutOfHealth(DamageResult damageResult)
    {
        if (damageResult is null) return true; //Murdered with no response?
        foreach (var item in PlayerEquipmentHelper.GetEquippedTrinkets())
        {
            if (item == null) continue;
            if (item.Data.Id == ItemIds.PhoenixFeather && LocalPlayerFlags.HasFlag("phoenix_Feather"))
            {
                ItemInstanceManager.Expend(item, 1);
                SpellManager.CastSpell("item:phoenix_feather:protection", Entity.Position, 0f, Entity, null, null, null, Entity.WorldId);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Static handler registered through the EventBus attribute. It applies the dagger speed aura
    /// to the local player's entity only when the flag is set, the victim is not immovable, the
    /// local player entity is found and the main-hand weapon is a dagger. With no main-hand weapon,
    /// the null chain fails the dagger test.
    /// </summary>
    [EventBus("player-killed-entity", true, "client-bus")]
    private static void OnPlayerKilledEntity(EntityWrapper killedEntity)
    {
        if (LocalPlayerFlags.HasFlag("dagger_movement_speed") && !killedEntity.Immovable)
        {
            ItemInstanceModel mainHandWeapon = PlayerEquipmentHelper.GetMainHandWeapon();
            if(!GameState.TryGetEntity(GameState.LocalPlayer.EntityId, out var player)) return;
            WeaponStats weaponStats = mainHandWeapon?.Data.Equippable?.WeaponStats;
            if (weaponStats?.Class.Type != WeaponTypeEnum.Dagger) return;
            AuraManager.TryApplyAuraToEntity("aura:favour:dagger_movement_speed", player);
        }
    }

    /// <summary>
    /// Runs the base behaviour, then reports the death to PlayerManager and returns the enum's
    /// default value.
    /// </summary>
    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        base.OnKilled(info);
        PlayerManager.LocalPlayerDied();
        return default;
    }

    /// <summary>
    /// Player has specific collision bop - Modified by the player controller
    /// </summary>
    public override bool OnEntityCollision(EntityWrapper otherEntity, Vector3 thisOldVelocity, Vector3 thisNewVelocity, Vector3 otherOldVelocity, Vector3 otherNewVelocity, out Vector3 overrideVelocity) //Modified by player
    {
        // Only entities with negative CollisionWeight are affected. Each collision frame adds 1920
        // * Fdt of velocity pointing away from the player in the ground plane, e.g. 32 units/s at
        // a 1/60 s step. The method always returns false with a default overrideVelocity.
        overrideVelocity = default;
        if (otherEntity.CollisionWeight < 0)
        {
            var dir = otherEntity.Position2 - Entity.Position2; dir.Normalize();
            otherEntity.Velocity += dir.ToVector3Xy() * 1920f * Entity.Fdt;
        }
        return false;
    }

    /// <summary>
    /// The body animates first, then the cooldowns run down and the current state moves the
    /// player. Over the void the fall timer runs after the state, so the state's input cannot
    /// steer the fall.
    /// </summary>
    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        // Cooldowns drop by a whole step only while positive, so they can end slightly below zero,
        // e.g. 0.01 - 1/60 gives about -0.0067.
        if (WeaponSwitchCooldown > 0) WeaponSwitchCooldown -= Entity.Fdt;
        if (AttackCooldown > 0) AttackCooldown -= Entity.Fdt;
        if (SecondaryCooldown > 0) SecondaryCooldown -= Entity.Fdt;
        // A held lock keeps the press that set it from starting an attack, until its button is let go.
        if (PlayerControllerKeyBinds.BindAttack.Up()) AttackHeldLock = false;
        if (PlayerControllerKeyBinds.BindAltAttack.Up()) AltAttackHeldLock = false;
        StateMachine.CurrentState.Update(gameTime);
        // The fall timer runs on each frame the floor lies at or below minus one tile, the same
        // void line that UpdateSafeResetPoints uses.
        if (Entity.FloorHeight <= -SharedGlobals.TileSize) UpdatePlayerResetTimer();
    }

    public override void BeforeRender()
    {
        base.BeforeRender();
        StateMachine.CurrentState.BeforeRender();
    }

    /// <summary>
    /// The current state draws first. The debug overlay then shows DistanceWalked above the player,
    /// only with MovementSpeedDebug on and the connection in the Playing step.
    /// </summary>
    public void DrawInWorldUI(SpriteBatch batch)
    {
        StateMachine.CurrentState.DrawInWorldUI(batch);
        if (Globals.MovementSpeedDebug)
        {
            if (ConnectService.State.Step != ConnectionStep.Playing) return;
            var font = PixelSpriteFont.Adventurer;
            // Text scale is inversely proportional to CameraScale: at CameraScale 4 it is 0.5.
            var thickness = 2.0f / Globals.CameraScale;
            // The invariant culture keeps the decimal point fixed, and F gives two decimals there,
            // so 3.5 prints as 3.50.
            string str = Entity.DistanceWalked.ToString("F", CultureInfo.InvariantCulture);
            var strBounds = font.TextBounds(str, Vector2.Zero, new Vector2(thickness, thickness));
            strBounds.X2 += 4; //Space
            strBounds.Y2 += 2; //Space
            PrimitiveRenderer.DrawRect(batch, Entity.Position.ToScreenSpace() + new Vector2(0, -SharedGlobals.TileSize * 2 - font.LineHeight * thickness) - new Vector2(strBounds.X2 / 2, 1), strBounds.X2, strBounds.Y2, new Color(Color.DimGray, ShouldPlayStopAnimationRunningTimerThreshold));
            font.DrawHorizontallyCentered(batch, str, Entity.Position.ToScreenSpace() + new Vector2(0, -SharedGlobals.TileSize * 2 - font.LineHeight * thickness), thickness, Color.YellowGreen);
        }

    }

    /// <summary>
    /// MemberwiseClone copies every field shallowly, so the clone shares reference fields such as
    /// WeaponAttackState and the SafeResetPoints array with the original. A fresh state machine is
    /// then built so its states are bound to the clone and its entity, not to the original.
    /// </summary>
    public override AbstractController Clone(EntityWrapper entity)
    {
        var clone = (PlayerController)MemberwiseClone();
        clone.Entity = entity;
        clone.InitializeStateMachine();
        return clone;
    }
}
