/*
 * Keeps the client's entities and the server in step. Local actions such as attaching, detaching,
 * throwing, catapulting and removal requests are applied through SharedEntitySystemController or
 * sent through EntityService. Incoming network messages for removal, damage, updates and throws
 * are passed to EntityController, SharedCombatHandler and the shared entity system. Every method
 * uses GameState.Entities, keyed by entity Guid, as the registry of known entities, and ignores
 * ids it cannot find, since messages can name entities the client never created or has already
 * forgotten. Local actions take effect first and are synced afterwards, and a server correction or
 * failure undoes the local result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.Database;
using Calratec.Entities.Controllers.Other;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Services;
using Calratec.GameModels.Systems;
using Calratec.Multiplayer;
using Calratec.Multiplayer.Services;
using Calratec.Sound;
using Calratec.World;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa;
using ObteRa.EventBus;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.Entities.Carrier;
using ObteRa.MessageModels.Entities.Movable;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Analytics;
using Shared.Aura.Args;
using Shared.Combat;
using Shared.Combat.Spells.Parameters;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Entity.Base;
using Shared.Helpers;
using Shared.Models;
using Shared.Models.Auras;
using Shared.Models.Spells;

namespace Calratec.GameModels.Managers;

public static class EntityManager
{
    /// <summary>
    /// Attaches on the client first and only then asks the server. The method returns true as soon
    /// as the local attach succeeds, so a later server rejection or correction only shows up
    /// through the callbacks. If the local attach fails, nothing is sent and false is returned.
    /// </summary>
    public static bool TryAttach(EntityWrapper carrier, EntityWrapper target, EntityAttachPriority priority = EntityAttachPriority.Default, bool localForceAttach = false, bool sendSync = true)
    {
        if (SharedEntitySystemController.TryAttach(carrier, target, localForceAttach))
        {
            if (sendSync)
            {
                EntityService.Send_TryAttach(new AttachEntityRequest()
                {
                    AttachPriority = priority,
                    TargetEntityId = target.Id,
                    CarrierEntityId = carrier.Id
                }, response =>
                {
                    // We got a correction from the server
                    if (response.CorrectedRequest != null)
                    {
                        SharedEntitySystemController.Detach(carrier);

                        EntityService.OnReceive_Attach(response.CorrectedRequest);
                    }
                },_ => {
                    // On a failed request the optimistic local attach is undone by detaching the
                    // carrier, so the carrier does not keep holding something the server never
                    // accepted.
                    WarningHelper.Warning($"Failed TryAttach at server. Detaching carrier {carrier.Name}");
                    SharedEntitySystemController.Detach(carrier);
                });
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Attaches locally with no server message and screens the cases the shared attach would
    /// reject, recording an analytics error and returning false for each instead of attempting the
    /// attach. The order of checks matters: a missing previous carrier, or a carrier that allows
    /// steals, forces the attach before the localForceAttach rule is tested.
    /// </summary>
    public static bool TryAttachNoSynch(EntityWrapper carrier, EntityWrapper target, EntityAttachPriority priority = EntityAttachPriority.Default, bool localForceAttach = false)
    {
        // Without a forced attach, only targets with the Movable component can be carried. With
        // localForceAttach set this check is skipped entirely.
        if (!localForceAttach && !target.Mask.HasFlags(Component.Movable))
        {
            AnalyticsManager.TrackError("Marlow exception would have triggered! Reason: Target is not movable.");
            return false;
        }
        
        // The target's current carrier is read from its Movable component; a null value means it
        // is free and control falls through to the plain attach below.
        var prevCarrier = target.System.Movable[target.Eid].CarrierId;
        if (prevCarrier != null)
        {
            // Previous entity doesn't exist, allow attach
            if (!GameState.TryGetEntity(prevCarrier.Value, out var carrierEntity))
            {
                return SharedEntitySystemController.TryAttach(carrier, target, true);
            }
            // Target allows steal, and attaching to it isn't a default attach (attach priority is higher than default)
            if (carrierEntity.AllowPlayerSteal && priority > EntityAttachPriority.Default)
            {
                return SharedEntitySystemController.TryAttach(carrier, target, true);
            }
            // Else, target was attached to another entity, and we're trying to do a local attach. We don't allow those, so this would trigger the exception
            if (!localForceAttach)
            {
                AnalyticsManager.TrackError($"Marlow exception would have triggered! Reason: Target was already carried by a '{carrierEntity.Name}' ({carrierEntity.BaseGuid}) and did not allow player steal.");
                return false;
            }
        }

        // Else, entity was not attached to anything
        if (!SharedEntitySystemController.TryAttach(carrier, target, localForceAttach))
        {
            AnalyticsManager.TrackError("Marlow exception would have triggered! Reason: Player already had something attached.");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the entity that was detached, or null when the carrier held nothing. In the null
    /// case no detach message is sent, so the server only hears about detaches that actually
    /// happened locally.
    /// </summary>
    public static EntityWrapper Detach(EntityWrapper carrier, Vector3? detachPosition = null, bool sendSync = true)
    {
        var result = SharedEntitySystemController.Detach(carrier, detachPosition);

        if (result == null)
            return null;

        if (sendSync)
        {
            EntityService.SendDetach(new DetachEntityMessage()
            {
                CarrierEntityId = carrier.Id,
                DetachPosition = detachPosition
            });
        }


        return result;
    }


    /// <summary>
    /// Syncs the removal of an entity.
    /// </summary>
    /// <param name="messageDamageResult">By client-authoritative logic, clients have the authority for removing enemy entities (i.e dying). This parameter specifies how the entity got killed, and if applicable, a damage result that killed it. Otherwise this parameter value is null.</param>
    public static void SyncRemoveEntity(Guid id, EntityRemoveInfo info, DamageResult? messageDamageResult = null)
    {
        // An id the client does not know is ignored, which also skips the kill handling below.
        if (!GameState.Entities.TryGetValue(id, out var entity))
            return;

        // Update dead enemies params
        if (messageDamageResult != null)
        {
            // Fills in the fields the network message cannot carry as references: the victim and,
            // when an id is present, the source entity. If the source lookup fails, TryGetValue
            // leaves SourceEntity null.
            messageDamageResult.DamageInfo.Victim = entity;
            // Protect against nulls
            if (messageDamageResult.SourceEntityId != null)
                GameState.Entities.TryGetValue(messageDamageResult.SourceEntityId.Value, out messageDamageResult.SourceEntity);

            // Kill handling runs only for a combatable entity with a controller that is still
            // alive locally, or that has no Health component. Entities already at zero health skip
            // straight to the default kill sound in the else branch.
            if (entity.Mask.HasFlags(Component.Combatable) && entity.Controller != null
                && (!entity.Mask.HasFlags(Component.Health) || entity.Health > 0))
            {
                // Damage dealt by the local player has already been applied on this client, so it
                // is replayed here only when someone else made the kill. This avoids counting the
                // same hit twice.
                if (!Calratec.Multiplayer.PlayerHelper.IsLocalPlayer(messageDamageResult.SourceEntity))
                {
                    entity.Controller.OnDamaged(messageDamageResult);
                    // The damage total is rounded up for the bridge call; for example 12.2 becomes
                    // 13, while the raw float is passed alongside it.
                    var roundedDamage = (int)MathF.Ceiling(messageDamageResult.TotalDamageTaken);
                    entity.System.Bridge.OnEntityTookDamage(entity, messageDamageResult.TotalDamageTaken, roundedDamage, messageDamageResult.BlockedDamage, messageDamageResult.DamageInfo, entity.Health, true);
                }

                // The controller's OnKilled result decides, through OnEntityKilled, whether the
                // default kill sound is skipped.
                var killedBehaviour = entity.Controller.OnKilled(new EntityKillInfo {DamageResult = messageDamageResult});

                OnEntityKilled(messageDamageResult.DamageInfo, killedBehaviour);
            }
            else
            {
                OnEntityKilled(messageDamageResult.DamageInfo, default);
            }
        }

        // Removals caused by player cancel or full-destroy actions show the construction VFX at
        // the entity's position. The entity is always forgotten afterwards, whatever the remove
        // type.
        switch (info.RemoveType)
        {
            // If removed by a player operation, we want to do all same stuff as soon as the player does it
            case EntityRemoveType.PlayerConstructionCancel:
            case EntityRemoveType.PlayerFullDestroy:
                ConstructionSitesSystem.ConstructionBuiltVfx(entity.Position);
                break;
        }
        
        EntityController.ForgetEntity(entity, info);
    }

    /// <summary>
    /// Bulk removals carry no damage result, so no kill handling or kill sounds run for them.
    /// </summary>
    public static void SyncRemoveEntities(RemoveEntitiesMessage message)
    {
        foreach (var (id, info) in message.Entities)
        {
            SyncRemoveEntity(id, info, null);
        }
    }

    /// <summary>
    /// The EventBus attribute binds this to the "we-disconnected" event on "client-bus". Every
    /// known entity is deleted, then the registry is emptied.
    /// </summary>
    [EventBus("we-disconnected", true, "client-bus")]
    public static void SyncDisconnected(DisconnectReason reason)
    {
        foreach (var (_, entity) in GameState.Entities)
        {
            entity.Delete();
        }

        // Clearing after the loop, not inside it, avoids changing GameState.Entities while it is
        // being enumerated.
        GameState.Entities.Clear();
    }


    /// <summary>
    /// Writes the entity into both GameState.Entities and the entity system's EntityIdMap under the
    /// same id, so lookups through either map find it.
    /// </summary>
    public static void SyncRegister(Guid id, EntityWrapper entity)
    {
        GameState.Entities[id] = entity;
        GameState.EntitySystem.EntityIdMap[id] = entity;
    }
    public static void ForgetEntity(Guid entityId, EntityRemoveInfo info)
    {
        if (!GameState.Entities.TryGetValue(entityId, out var entityWrapper))
        {
            // We might receive a delete of an entity that the client hasn't even created (yet)
            return;
        }

        EntityController.ForgetEntity(entityWrapper, info);
    }

    /// <summary>
    /// Hands the whole message to EntityController. The overload below instead queues the movable
    /// and immovable lists together with their update time.
    /// </summary>
    public static void UpdateEntitiesInfo(EntitiesInfoMessage message)
    {
        EntityController.UpdateEntitiesInfo(message);
    }
    public static void UpdateEntitiesInfo(List<EntityInfoMessage2> entityInfo, List<ImmovableEntityInfoMessage2> immovableEntityInfo, TimeSpan updateTime)
    {
        EntityController.QueueUpdateEntitiesInfo(entityInfo, immovableEntityInfo, updateTime);
    }

    /// <summary>
    /// Sends the parameter change to the server and then applies the same change locally, with the
    /// same name, value and state, so the local entity does not wait for an echo from the server.
    /// </summary>
    public static void UpdateParameter(Guid entityId, string parameterName, string parameterValue, int state)
    {
        EntityService.SendUpdateEntityParameter(entityId, parameterName, parameterValue, state);

        EntityController.UpdateEntityParameter(entityId, parameterName, parameterValue, state);
    }

    /// <summary>
    /// Forgets every entity except the local player's and marks each removal as Culled. The
    /// comparison uses GameState.LocalPlayer.EntityId, so the player entity stays registered.
    /// </summary>
    public static void ForgetAllExceptPlayer()
    {
        foreach (var (guid, entityWrapper) in GameState.Entities)
        {
            if (guid != GameState.LocalPlayer.EntityId)
            {
                EntityController.ForgetEntity(entityWrapper, new EntityRemoveInfo
                {
                    RemoveType = EntityRemoveType.Culled
                });
            }
        }
    }

    public static void MoveEntity(Guid entityId, Vector3 position)
    {
        EntityController.MoveEntity(entityId, position);
    }

    /// <summary>
    /// Applies server-sent damage. The message is ignored when the victim is unknown, and the
    /// source is null when no owner is given or the owner is not known.
    /// </summary>
    public static void DealDamage(DealDamageMessage message)
    {
        if (!GameState.Entities.TryGetValue(message.VictimId, out var victim))
            return;

        var source = message.OwnerId.HasValue ? GameState.Entities.GetValueOrDefault(message.OwnerId.Value) : null;
        
        // Overwrite some info sent from server, we do this because there are multiple races within the entity system regarding health. (Another is sent in NPC attack aggro for example)
        if (victim.Health > message.BeforeHealth)
        {
            victim.Health = message.BeforeHealth;
        }
        
        var hitInfo = message.HitInfo;
        // FromNetwork marks the hit as received, and TotalDamageOverride makes the server's damage
        // figure the amount applied.
        SharedCombatHandler.DoDamage(new DamageInfo(message.DamageVfx, message.DamageSourceType, victim, message.HitInfo, source, message.HitPosition, message.HitVelocity, message.AttackType)
        {
            ShowDamageText = message.ShowDamageText,
            FromNetwork = true,
            TotalDamageOverride = message.Damage
        }); // Must go before knockback
        
        // Knockback needs positive knockback, positive damage and partial resistance. Example:
        // ResistedKnockbackPercentage 0.5 still knocks the victim back, while 1.0 skips it. It is
        // applied after DoDamage, as the comment above requires.
        if (hitInfo.Knockback > 0f && message.Damage > 0f && hitInfo.ResistedKnockbackPercentage < 1f)
        {
            SharedCombatHandler.ApplyKnockback(victim, hitInfo);
        }
    }

    /// <summary>
    /// Scales the tile rectangle to world units by TileSize and checks the entities touching it.
    /// Only the first removable tree or fruit tree gets a removal request, VFX and sound, so one
    /// call removes at most one entity. The server request alone does the removal; nothing is
    /// forgotten locally here.
    /// </summary>
    public static bool TryRemoveStubInTileBounds(Rectangle tileBounds)
    {
        var entities = WorldHandler.GetEntitiesTouchingRectangleArea(tileBounds.ToRectangleF() * SharedGlobals.TileSize, -32f, 32f);
        foreach (var entity in entities)
        {
            // Multi entities
            if (entity.Mask.HasFlags(Component.Combatable))
            {
                // Trees
                if (entity.BaseGuid == EntityIds.TreeEntityGuid)
                {
                    // Trees qualify only when their controller state is 2 or 3, and fruit-tree
                    // controllers only in state 3. Other states are passed over, and the loop
                    // keeps looking.
                    if (entity.Controller is { State: 2 or 3 })
                    {
                        EntityService.SendRequestRemoveEntity(entity.Id, new EntityRemoveInfo {RemoveType = EntityRemoveType.PlayerFullDestroy});
                        ConstructionSitesSystem.ConstructionBuiltVfx(entity.Position);
                        SoundPlayer.Play3DEventOneShot("event:/buildings/construction_remove", entity.Position);
                        return true;
                    }
                }
                // Fruit trees
                else if (entity.Controller is FruitTreeController { State: 3 })
                {
                    EntityService.SendRequestRemoveEntity(entity.Id, new EntityRemoveInfo {RemoveType = EntityRemoveType.PlayerFullDestroy});
                    ConstructionSitesSystem.ConstructionBuiltVfx(entity.Position);
                    SoundPlayer.Play3DEventOneShot("event:/buildings/construction_remove", entity.Position);
                    return true;
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// Queries a single 1x1 tile at the point, scaled to world units. The first fortification whose
    /// base guid matches the listed ids gets a removal request and the construction VFX; no sound
    /// is played here.
    /// </summary>
    public static bool TryRemoveFortificationInTileBounds(Point point)
    {
        var entities = WorldHandler.GetEntitiesTouchingRectangleArea(new Rectangle(point, new Point(1, 1)).ToRectangleF() * SharedGlobals.TileSize, -32f, 32f);
        foreach (var entity in entities)
        {
            // Fortifications
            if (entity.BaseGuid == EntityIds.CoalTrap
                || entity.BaseGuid == EntityIds.Catapult
                || entity.BaseGuid == EntityIds.AutoScorpio0
                || entity.BaseGuid == EntityIds.AutoScorpio1
                || entity.BaseGuid == EntityIds.AutoScorpio2
                || entity.BaseGuid == EntityIds.AutoScorpio3)
            {
                EntityService.SendRequestRemoveEntity(entity.Id, new EntityRemoveInfo {RemoveType = EntityRemoveType.PlayerFullDestroy});
                ConstructionSitesSystem.ConstructionBuiltVfx(entity.Position);
                return true;
            }
        }
        return false;
    }

    public static bool TryRemoveWallAtPoint(Point point)
    {
        // Tests the collision group at the centre of the tile: the tile's corner in world units
        // plus half a tile on each axis. Only entities in that collision group can match.
        var entities = GameState.EntitySystem.CollisionGroup.GetEntitiesOverlappingPoint(point.ToVector2() * SharedGlobals.TileSize + SharedGlobals.TileSize2 * .5f);
        foreach (var entity in entities)
        {
            // Multi entities
            if (EntityIds.WallGuids.Contains(entity.BaseGuid))
            {
                EntityService.SendRequestRemoveEntity(entity.Id, new EntityRemoveInfo {RemoveType = EntityRemoveType.PlayerFullDestroy});
                SoundPlayer.Play3DEventOneShot("event:/buildings/construction_remove", entity.Position);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// These four handlers pass the incoming messages unchanged to EntityController.
    /// </summary>
    public static void HandleEntityControllerMessage(EntitiesControllerMessage msg)
    {
        EntityController.UpdateEntityControllerMessage(msg);
    }

    public static void HandleEntityVfxMessage(EntityVfxMessage msg)
    {
        EntityController.UpdateEntityVfxMessage(msg);
    }

    public static void HandleEntityAnimationMessage(EntityAnimationMessage msg)
    {
        EntityController.UpdateEntityAnimationMessage(msg);
    }
    public static void HandleEntitySignalMessage(EntitySignalMessage msg)
    {
        EntityController.UpdateEntitySignalMessage(msg);
    }

    /// <summary>
    /// Chooses a destruction sound from the victim's material unless the kill behaviour asks to
    /// skip it. Unknown and CreatureSkin materials play nothing, and both metal materials share the
    /// armor smash sound.
    /// </summary>
    public static void OnEntityKilled(DamageInfo? damageInfo, OnKilledBehaviour behaviour)
    {
        // Play default kill sound maybe
        
        if (!behaviour.SkipDefaultKillSound)
        {
            switch (damageInfo.Victim.Material)
            {
                case Material.Unknown:
                case Material.CreatureSkin:
                    break;
                case Material.MetalArmor:
                    damageInfo.Victim.EmitSoundOneShot("event:/hits/destruction/armor_smash");
                    break;
                case Material.MetalUnarmored:
                    damageInfo.Victim.EmitSoundOneShot("event:/hits/destruction/armor_smash");

                    break;
                case Material.Crate:
                    damageInfo.Victim.EmitSoundOneShot("event:/hits/destruction/crate_smash");
                    break;
                case Material.Wood:
                    damageInfo.Victim.EmitSoundOneShot("event:/hits/destruction/split_wooden_log");

                    break;
                case Material.Bush:
                    damageInfo.Victim.EmitSoundOneShot("event:/hits/destruction/shrubbery_smash");
                    break;
                case Material.FleshyCorpse:
                    // For fleshy corpses the VFX modifier decides: Humongous plays nothing, Small
                    // plays the small gore sound, and Default picks small or full gore from the
                    // VFX type.
                    switch (damageInfo.DamageVfx.Modifier)
                    {
                        case DamageVfxModifier.Humongous: break;
                        case DamageVfxModifier.Default:{
                            if (damageInfo.DamageVfx.Type == DamageVfxType.gore_small)
                                damageInfo.Victim.EmitSoundOneShot("event:/hits/destruction/gore_small");
                            else
                                damageInfo.Victim.EmitSoundOneShot("event:/hits/destruction/gore");
                            break;
                        }
                        case DamageVfxModifier.Small:
                            damageInfo.Victim.EmitSoundOneShot("event:/hits/destruction/gore_small");
                            break;
                        default:
                            // Any modifier or material not listed throws, so a new enum value
                            // needs a case here before it can reach a kill.
                            throw new ArgumentOutOfRangeException();
                    }

                    break;
                case Material.Rock:
                    damageInfo.Victim.EmitSoundOneShot("event:/hits/destruction/rock_smash");
                    break;
                case Material.BoneArmor:
                    damageInfo.Victim.EmitSoundOneShot("event:/hits/impact/impact_bone");

                    break;
                case Material.Ethereal:
                    damageInfo.Victim.EmitSoundOneShot("event:/hits/impact/impact_ethereal");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Builds a catapult spell from the target's Movable settings and throws the target with
    /// killWhenThrown set. The explosion args use CatapultedImpactRadius, and the ray args deal
    /// CatapultedImpact damage with min equal to max and a fixed multiplier of 1. It then always
    /// sends the catapult message, since there is no sendSync option.
    /// </summary>
    public static void Catapult(EntityWrapper thrower, EntityWrapper target, Vector3 throwVelocity)
    {
        ref var movable = ref target.System.Movable[target.Eid];
        // Args for the explosion and the ray (explosion for visuals, ray for damage)
        var explosionArgs = new ExplosionSpellArgs
        {
            Radius = movable.CatapultedImpactRadius,
            RelativeCastPosition = Vector3.Zero,
            SpacVfx = nameof(SpecialAttackVfxType.shockwave_small)
        };
        DamageTypesArray catapultedDamage = new()
        {
            Impact = movable.CatapultedDamage
        };
        // This is damaging the entity that is going to explode, so have it be in addtional in the args!
        AttackSpellArgs rayArgs = new()
        {
            BaseMinDamage = catapultedDamage,
            BaseMaxDamage = catapultedDamage,
            DamageMultiplier = 1,
            AttackType = AttackType.Catapulted,
            CanCrit = true,
            MaxTargets = 999,
            CanKnockback = true,
            BaseKnockback = 60,
            DamageVfx = DamageVfxType.blunt
        };
        // Cast the spell
        var castArgs = SharedSpellHelper.CreateSpellArgs("throw_object_catapulted", explosionArgs, rayArgs, thrower, ref SpellManager.NextSpellCastId);
        // When no spell args can be created, the method returns before the aura, the throw and the
        // message, so nothing happens at all.
        if (castArgs == null)
            return;

        // Aura so that the catapulted object does not damage itself/does not collide with other stuff
        var aura = AuraDataBase.GetAuraOrMissing("aura:special:catapult_ignore_collisions");
        // The aura is added before the throw so that collisions are already ignored when the
        // target starts moving.
        SharedEntityAuraManager.AddAura(target, aura, EntityAuraTypesDataBase.EntityAuraTypeDataMap[aura.AuraTypeId](aura, new ApplyAuraContext(), null), skipCalculateState: false);

        // Do a throw where there is no damage sent to the target when it collides
        SharedEntitySystemController.Throw(thrower, thrower?.Id, target, target.Position, throwVelocity, castArgs, killWhenThrown: true);
        
        EntityService.SendCatapult(new CatapultEntityMessage()
        {
            TargetEntityId = target.Id,
            CastSpellArgs = castArgs,
            ThrowerEntityId = thrower?.Id,
            Velocity = throwVelocity,
            ThrowStartPosition = target.Position
        });
    }

    /// <summary>
    /// Builds the same catapult spell args as Catapult without throwing or sending anything. Here
    /// the damage multiplier comes from the world stat instead of being fixed at 1.
    /// </summary>
    public static CastSpellArgs CreateCatapultSnapshotData(EntityWrapper thrower, EntityWrapper target)
    {
        ref var movable = ref target.System.Movable[target.Eid];
        // Args for the explosion and the ray (explosion for visuals, ray for damage)
        var explosionArgs = new ExplosionSpellArgs
        {
            Radius = movable.CatapultedImpactRadius,
            RelativeCastPosition = Vector3.Zero,
            SpacVfx = nameof(SpecialAttackVfxType.shockwave_small)
        };
        // A missing world stat falls back to a multiplier of 1 with a warning, so the snapshot is
        // still built.
        if (!GameState.CalculatedWorldStats.TryGetValue("WorldStats_ArmamentsDamageModifier", out float armamentsDamageModifier))
        {
            WarningHelper.Warning($"Failed fetching world stat WorldStats_ArmamentsDamageModifier");
            armamentsDamageModifier = 1;
        }
        DamageTypesArray catapultedDamage = new()
        {
            Impact = movable.CatapultedDamage
        };
        // This is damaging the entity that is going to explode, so have it be in addtional in the args!
        AttackSpellArgs rayArgs = new()
        {
            BaseMinDamage = catapultedDamage,
            BaseMaxDamage = catapultedDamage,
            DamageMultiplier = armamentsDamageModifier,
            AttackType = AttackType.Catapulted,
            CanCrit = true,
            MaxTargets = 999,
            CanKnockback = true,
            BaseKnockback = 60,
            DamageVfx = DamageVfxType.blunt
        };
        var castArgs = SharedSpellHelper.CreateSpellArgs("throw_object_catapulted", explosionArgs, rayArgs, thrower, ref SpellManager.NextSpellCastId);
        // A null result is only warned about and still returned, so callers must handle null
        // themselves.
        if (castArgs == null)
        {
            WarningHelper.Warning($"Failed creating catapult snapshot spell args.");
        }
        return castArgs;
    }
        
    // Mirrors SharedEntitySystemController.TryThrow
    public static bool TryThrow(EntityWrapper thrower, EntityWrapper target, Vector3 throwPosition, Vector3 throwVelocity, bool sendSync = true)
    {
        ref var movable = ref target.System.Movable[target.Eid];
        // Args for the cone and the attack
        var coneArgs = new ConeAttackSpellArgs
        {
            RelativeCastPosition = new(0, 0, -8), //8px up on the entity.
            Range = 24, //24px range.
            AngularWidth = 0.9424779f, //Fairly wide, 54 degrees.
        };
        AttackSpellArgs spellArgs = new()
        {
            BaseMinDamage = movable.Damage,
            BaseMaxDamage = movable.Damage,
            DamageMultiplier = 1,
            AttackType = AttackType.Throw,
            CanCrit = true,
            MaxTargets = 999,
            CanKnockback = true,
            BaseKnockback = 60,
            DamageVfx = movable.DamageVfxType
        };
        // Cast the spell
        var spell = SharedSpellHelper.CreateSpellArgs("throw_object", coneArgs, spellArgs, thrower, ref SpellManager.NextSpellCastId);
        if (spell == null)
            return false;
        
        // Do a throw where there is no damage sent to the target when it collides
        SharedEntitySystemController.Throw(thrower, thrower?.Id, target, throwPosition, throwVelocity, spell, killWhenThrown: target.KillWhenThrown);

        if (sendSync)
        {
            EntityService.SendThrow(new ThrowEntityMessage()
            {
                TargetEntityId = target.Id,
                CastSpellArgs = spell,
                ThrowerEntityId = thrower?.Id,
                Velocity = throwVelocity,
                ThrowStartPosition = throwPosition,
                KillWhenThrownHit = target.KillWhenThrown
            });
        }

        DeadReckoningSystem.PredictData(target.Id, throwPosition, throwVelocity, Vector3.Zero, 0, target);
        return true;
    }

    /// <summary>
    /// Replays a throw received from the network. The thrower is optional and stays null when its
    /// id is absent or unknown.
    /// </summary>
    public static void SyncThrow(ThrowEntityMessage msg)
    {
        EntityWrapper thrower = null;
        if (msg.ThrowerEntityId.HasValue)
        {
            GameState.TryGetEntity(msg.ThrowerEntityId.Value, out thrower);
        }
        if (!GameState.TryGetEntity(msg.TargetEntityId, out var target))
        {
            // If the target is unknown but the thrower was recorded as carrying it, the thrower's
            // CarriedId is cleared, so it does not keep pointing at an entity this client does not
            // have.
            if (thrower != null && thrower.CarriedId == msg.TargetEntityId)
            {
                thrower.CarriedId = null;
            }
            return;
        }

        // Set the catapult aura to ignore collisions with the thrower
        if (msg.IsCatapulted)
        {
            AuraManager.TryApplyAuraToEntity("aura:special:catapult_ignore_collisions", target);
        }

        // The replayed throw always passes killWhenThrown as false, whatever the message's
        // KillWhenThrownHit value is.
        SharedEntitySystemController.Throw(thrower, msg.ThrowerEntityId, target, msg.ThrowStartPosition, msg.Velocity, msg.CastSpellArgs, killWhenThrown: false);
    }
}
