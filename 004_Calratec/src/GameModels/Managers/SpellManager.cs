using System;
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Spell;
using Calratec.Combat;
using Calratec.Database;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Models;
using Microsoft.Xna.Framework;
using Shared.Aura.Args;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Shared.Data;
using Shared.Entity;
using Shared.Helpers;
using Shared.Models.Items;
using Shared.Models.Spells;
using Shared.Analytics;
using static Calratec.GameModels.Managers.SkillsManager;

namespace Calratec.GameModels.Managers;

public static class SpellManager
{
    /// <summary>
    /// Increases on every CreateSpellArgs call, including each chained spell. As a ushort it wraps
    /// from 65535 back to 0.
    /// </summary>
    public static ushort NextSpellCastId;

    /// <summary>
    /// Finds the spell by its ID and performs sanity checks to ensure it is valid for casting.
    /// </summary>
    /// <param name="spellId">The unique identifier of the spell.</param>
    /// <param name="overrideSpellTypeArgs">Optional override arguments for the spell.</param>
    /// <returns>The spell data if valid; otherwise, null.</returns>
    public static SpellDataModel? GetSpellAndSanityCheck(string spellId, object? overrideSpellTypeArgs)
    {
        var spell = SpellDataBase.GetSpellOrNull(spellId);

        if (spell == null)
        {
            WarningHelper.Warning($"SpellManager: Could not find spell with ID {spellId}");
            return null;
        }

        // The override must have exactly the same runtime type as the spell's own args; a derived
        // type is rejected.
        if (overrideSpellTypeArgs != null && overrideSpellTypeArgs.GetType() != spell.SpellTypeArgs.GetType())
        {
            WarningHelper.Warning($"{nameof(SpellManager)}: Override arguments are not compatible with the cast spell. Got {overrideSpellTypeArgs.GetType()}, expected {spell.SpellTypeArgs.GetType()}");
            return null;
        }

        // Later code indexes SpellTypeDataMap directly, so this check keeps those lookups from
        // throwing for spells that pass through here.
        if (!SpellTypesDataBase.SpellTypeDataMap.ContainsKey(spell.SpellTypeId))
        {
            WarningHelper.Warning($"{nameof(SpellManager)}: Unknown spelltype {spell.SpellTypeId}");
            return null;
        }
        
        return spell;
    }

    /// <summary>
    /// Creates structured spell casting arguments based on spell data and the entity casting it.
    /// </summary>
    /// <param name="spell">The spell data model.</param>
    /// <param name="castingEntity">The entity casting the spell.</param>
    /// <param name="skillId">Optional skill ID to be included in attack arguments.</param>
    /// <returns>Spell casting arguments if successful; otherwise, null.</returns>
    public static CastSpellArgs? CreateSpellArgs(SpellDataModel spell, EntityWrapper? castingEntity, string? skillId = null)
    {
        if (spell == null)
        {
            return null;
        }

        if (spell.AttackSpellArgs != null)
        {
            // This writes to the shared spell data object, so the skill id stays on it for every
            // later cast of this spell.
            spell.AttackSpellArgs.SkillTypeBonusDamage = skillId;
        }

        return CreateSpellArgs(spell, null, castingEntity);
    }

    /// <summary>
    /// Creates spell arguments including overridden attack spell args and resolves chained spells.
    /// </summary>
    /// <param name="spell">The base spell data.</param>
    /// <param name="overrideAttackSpellArgs">Optional override for attack spell parameters.</param>
    /// <param name="castingEntity">The entity casting the spell.</param>
    /// <returns>Constructed spell casting arguments if valid; otherwise, null.</returns>
    public static CastSpellArgs? CreateSpellArgs(SpellDataModel spell, AttackSpellArgs? overrideAttackSpellArgs, EntityWrapper? castingEntity)
    {
        if (spell == null)
        {
            return null;
        }

        var nestedChainedSpells = new List<(SpellEvent EventToCastOn, CastSpellArgs SpellHit, Target CastSpellOnTarget)>();
        if (spell.ChainSpells != null)
        {
            foreach (var (eventToCastOn, spellId, castSpellOnTarget) in spell.ChainSpells)
            {
                // Recursive: every chained spell is built with its own chains and its own CastId.
                // The ! tolerates a failed lookup, which then comes back null from the spell ==
                // null guard.
                var castChainedSpell = CreateSpellArgs(
                    GetSpellAndSanityCheck(spellId, null)!,
                    castingEntity,
                    overrideAttackSpellArgs == null ? spell.AttackSpellArgs?.SkillTypeBonusDamage : overrideAttackSpellArgs.SkillTypeBonusDamage); // Nested spells don't override the attack args, instead the source is preserved

                // One bad link in the chain fails the whole cast instead of dropping that link.
                if (castChainedSpell == null)
                {
                    return null;
                }

                nestedChainedSpells.Add((eventToCastOn, castChainedSpell, castSpellOnTarget));
            }
        }

        return new CastSpellArgs
        {
            CastId = NextSpellCastId++,
            SpellId = spell.Id,
            SpellChains = nestedChainedSpells.ToArray(),
            SnapShotData = SharedSpellHelper.CreateSnapshotData(
                overrideAttackSpellArgs ?? spell.AttackSpellArgs,
                castingEntity)
        };
    }

    /// <summary>
    /// Casts a spell initiated by a player with a weapon projectile context and syncs over network.
    /// </summary>
    /// <param name="projectileSystem">The projectile management system.</param>
    /// <param name="spell">The spell to cast.</param>
    /// <param name="spellCastingContext">Context for spell execution including casting entity and item data.</param>
    /// <param name="args">Spell execution arguments.</param>
    /// <param name="worldId">World identifier.</param>
    /// <param name="canHit">Flags determining what the projectile can hit.</param>
    /// <param name="sendOnlineSync">Whether to sync the cast event online.</param>
    public static void CastPlayerWeaponSpell(ClientProjectileSystem projectileSystem, SpellDataModel spell, SpellCastingContext spellCastingContext, CastSpellArgs args, Guid worldId, ProjectileHitFlags canHit = ProjectileHitFlags.Monsters, bool sendOnlineSync = true)
    {
        // The spell is not sanity-checked here, so an unknown SpellTypeId makes this indexer
        // throw.
        var spellType = SpellTypesDataBase.SpellTypeDataMap[spell.SpellTypeId];
        var canCastResult = spellType.CanCast(spellCastingContext);
        // A cooldown that is not ready returns silently; only CouldNotCast is logged.
        if (canCastResult == CanCastSpellResult.CooldownNotReady)
        {
            return;
        }

        if (canCastResult == CanCastSpellResult.CouldNotCast)
        {
            WarningHelper.Warning($"{nameof(SpellManager)}.{nameof(CastPlayerWeaponSpell)}: Failed to cast spell {spellCastingContext.Spell.SpellTypeId} - Caster: {spellCastingContext.CastingEntity?.Id} - ArgsType: {spellCastingContext.SpellTypeArgs.GetType()}");
            return;
        }

        // The server is notified before the cast runs locally, and only after CanCast has passed.
        if (sendOnlineSync)
        {
            // Send the message to the server notifying what spell is being casted
            var message = new PlayerCastSpellMessage
            {
                CastSpellArgs = args,
                CastingContext = new SpellCastingArgs
                {
                    Direction = spellCastingContext.Direction,
                    Position = spellCastingContext.Position,
                    CastingEntityId = spellCastingContext.CastingEntity?.Id,
                    ItemInstanceId = spellCastingContext.ItemData?.ItemInstance.Id,
                    OverrideSpellTypeArgs = spellCastingContext.SpellTypeArgs,
                    WorldId = worldId,
                    CanHit = canHit,
                    OverrideAttackSpellArgs = spellCastingContext.OverrideAttackSpellArgs,
                },
                Target = spellCastingContext.Target,
            };
            SpellService.SendCastPlayerSpell(message);
        }

        // CanCast was already checked above, so the unchecked variant avoids running it a second
        // time.
        spellType.CastWithoutCanCastCheck(projectileSystem, spellCastingContext, args);
    }

    /// <summary>
    /// Initiates a spell cast using the standard API, with full validation and optional network sync.
    /// </summary>
    /// <param name="spellId">The spell's unique identifier.</param>
    /// <param name="position">Spell cast position.</param>
    /// <param name="direction">Spell cast direction.</param>
    /// <param name="castingEntity">Entity casting the spell.</param>
    /// <param name="itemData">Optional item data related to cast.</param>
    /// <param name="overrideSpellTypeArgs">Override spell type arguments.</param>
    /// <param name="overrideAttackSpellArgs">Override attack spell arguments.</param>
    /// <param name="worldId">The associated world instance ID.</param>
    /// <param name="target">Optional entity target.</param>
    /// <param name="canHit">Flags determining what the projectile can hit.</param>
    /// <param name="sendOnlineSync">Whether to send cast info over network.</param>
    public static void CastSpell(string spellId, Vector3? position, float? direction, EntityWrapper? castingEntity, SpellCastingContextItemData? itemData, object? overrideSpellTypeArgs, AttackSpellArgs? overrideAttackSpellArgs, Guid worldId, Guid? target = null, ProjectileHitFlags canHit = ProjectileHitFlags.Monsters, bool sendOnlineSync = true)
    {
        var spell = GetSpellAndSanityCheck(spellId, overrideSpellTypeArgs);
        if (spell == null)
        {
            return;
        }

        var castSpellArgs = CreateSpellArgs(spell, overrideAttackSpellArgs, castingEntity);
        if (castSpellArgs == null)
        {
            WarningHelper.Warning("Error creating spell args for spell with ID " + spell.Id);
            return;
        }

        var castingContext = new SpellCastingContext
        {
            CastingEntity = castingEntity,
            SpellTypeArgs = overrideSpellTypeArgs ?? spell.SpellTypeArgs,
            Direction = direction,
            ItemData = itemData,
            Position = position,
            Spell = spell,
            OverrideAttackSpellArgs = overrideAttackSpellArgs,
            Target = target
        };

        // Reached only if both the override and the spell's own args are null. The error is logged
        // and also reported to analytics with the stack trace.
        if (castingContext.SpellTypeArgs == null)
        {
            WarningHelper.Warning("SpellTypeArgs has ended upp null in the casting context for spell " + spellId);
            AnalyticsManager.TrackError("SpellTypeArgs has ended upp null in the casting context for spell " + spellId + Environment.StackTrace);
            return;
        }
        
        var spellType = SpellTypesDataBase.SpellTypeDataMap[spell.SpellTypeId];

        var canCastResult = spellType.CanCast(castingContext);
        if (canCastResult == CanCastSpellResult.CooldownNotReady)
        {
            return;
        }

        if (canCastResult == CanCastSpellResult.CouldNotCast)
        {
            WarningHelper.Warning($"{nameof(SpellManager)}.{nameof(CastSpell)}: Failed to cast spell {castingContext.Spell.SpellTypeId} - Caster: {castingContext.CastingEntity?.Id} - ArgsType: {castingContext.SpellTypeArgs?.GetType()}");
            return;
        }

        if (sendOnlineSync)
        {
            // Send the message to the server notifying what spell is being casted
            var message = new PlayerCastSpellMessage
            {
                CastSpellArgs = castSpellArgs,
                CastingContext = new SpellCastingArgs
                {
                    Direction = direction,
                    Position = position,
                    CastingEntityId = castingEntity?.Id,
                    ItemInstanceId = itemData?.ItemInstance.Id,
                    OverrideSpellTypeArgs = overrideSpellTypeArgs,
                    WorldId = worldId,
                    CanHit = canHit,
                    OverrideAttackSpellArgs = overrideAttackSpellArgs
                },
                Target = target,
            };
            SpellService.SendCastPlayerSpell(message);
        }

        // Throws only after the cast message has already gone to the server.
        if (GameState.ProjectileSystem == null)
        {
            throw new Exception("The GameState projectile system has become null");
        }

        spellType.CastWithoutCanCastCheck(GameState.ProjectileSystem, castingContext, castSpellArgs);
    }

    /// <summary>
    /// Casts a spell from its caster's position and direction, as a finished action casts its
    /// spell; trueCasterId is the entity the spell is cast on. This cast keeps no cooldown, so
    /// noCooldown has none to skip.
    /// </summary>
    public static void CastSpell(string spellId, object? overrideArgs, SpellCastingContextItemData? casterItem, EntityWrapper casterEntity, Action? callback, Guid worldId, Guid? trueCasterId, ProjectileHitFlags cooldownHitFlags, bool noCooldown)
    {
        CastSpell(spellId, casterEntity.Position, casterEntity.Direction, casterEntity, casterItem, overrideArgs, null, worldId, trueCasterId, cooldownHitFlags);
        callback?.Invoke();
    }

    /// <summary>
    /// Handles messages from the server when another player casts a spell and syncs to local game.
    /// </summary>
    /// <param name="msg">Message containing information about the spell cast.</param>
    public static void SyncOnSpellCast(OnSpellCastMessage msg)
    {
        var spell = GetSpellAndSanityCheck(msg.CastSpellArgs.SpellId, msg.CastContext.OverrideSpellTypeArgs);
        if (spell == null)
        {
            return;
        }

        // Get all needed args for creating spell casting context
        EntityWrapper? castingEntity = null;

        // When the caster id is unknown locally, castingEntity stays null and the cast goes ahead
        // without a caster.
        if (msg.CastContext.CastingEntityId is { } castingEntityId)
        {
            // The local player is resolved through Globals.Game.Player instead of the entity
            // table.
            if (castingEntityId == GameState.LocalPlayer.EntityId)
            {
                castingEntity = Globals.Game!.Player;
            }
            else
            {
                // TryGetValue leaves castingEntity null when the entity is missing.
                GameState.Entities.TryGetValue(castingEntityId, out castingEntity);
            }
        }

        // Only server-synced casts carry WhitelistEntities.
        var context = new SpellCastingContext
        {
            CastingEntity = castingEntity,
            SpellTypeArgs = msg.CastContext.OverrideSpellTypeArgs ?? spell.SpellTypeArgs,
            Direction = msg.CastContext.Direction,
            ItemData = msg.ItemInstance != null ? new SpellCastingContextItemData
            {
                ItemInstance = msg.ItemInstance,
            } : null,
            Position = msg.CastContext.Position,
            Spell = spell,
            OverrideAttackSpellArgs = msg.CastContext.OverrideAttackSpellArgs,
            Target = msg.Target,
            WhitelistEntities = msg.CastContext.WhitelistEntities,
        };

        var spellType = SpellTypesDataBase.SpellTypeDataMap[spell.SpellTypeId];
        var canCastResult = spellType.CanCast(context);

        if (canCastResult == CanCastSpellResult.CooldownNotReady)
        {
            return;
        }

        if (canCastResult == CanCastSpellResult.CouldNotCast)
        {
            WarningHelper.Warning($"{nameof(SpellManager)}.{nameof(SyncOnSpellCast)}: Failed to cast spell {spell.SpellTypeId} - Caster: {(object?)context.CastingEntity?.Id ?? "Unknown"} - ArgsType: {context.SpellTypeArgs.GetType()}");
            return;
        }

        // Cast the spell
        spellType.CastWithoutCanCastCheck(GameState.ProjectileSystem, context, msg.CastSpellArgs);
        
        // Send out cast event locally
        Globals.Game.ClientEventBusManager.SendEvent("received-spell-cast", context, false);
    }

    /// <summary>
    /// Casts a snapshot spell using a predefined casting context and arguments, with network sync.
    /// </summary>
    /// <param name="context">The spell casting context containing details about the cast.</param>
    /// <param name="castSpellArgs">Pre-created casting arguments.</param>
    /// <param name="canHit">Flags specifying what targets can be hit by the spell.</param>
    /// <param name="worldId">World identifier for the spell cast.</param>
    /// <param name="sendOnlineSync">Whether to sync the cast event online.</param>
    public static void CastSnapshotSpell(SpellCastingContext context, CastSpellArgs castSpellArgs, ProjectileHitFlags canHit,
        Guid worldId, bool sendOnlineSync = true)
    {
        // Only the context's SpellTypeArgs is checked for type compatibility. context.Spell itself
        // is not re-read from this lookup.
        var spell = GetSpellAndSanityCheck(castSpellArgs.SpellId, context.SpellTypeArgs);
        if (spell == null)
        {
            return;
        }

        var spellType = SpellTypesDataBase.SpellTypeDataMap[spell.SpellTypeId];

        var canCastResult = spellType.CanCast(context);
        if (canCastResult == CanCastSpellResult.CooldownNotReady)
        {
            return;
        }

        if (canCastResult == CanCastSpellResult.CouldNotCast)
        {
            WarningHelper.Warning($"{nameof(SpellManager)}.{nameof(CastSnapshotSpell)}: Failed to cast spell {context.Spell.SpellTypeId} - Caster: {context.CastingEntity?.Id} - ArgsType: {context.SpellTypeArgs?.GetType()}");
            return;
        }

        if (sendOnlineSync)
        {
            // Send the message to the server notifying what spell is being casted
            var message = new PlayerCastSpellMessage
            {
                CastSpellArgs = castSpellArgs,
                Target = context.Target,
                CastingContext = new SpellCastingArgs
                {
                    Direction = context.Direction,
                    Position = context.Position,
                    CastingEntityId = context.CastingEntity?.Id,
                    ItemInstanceId = context.ItemData?.ItemInstance.Id,
                    OverrideSpellTypeArgs = context.SpellTypeArgs,
                    WorldId = worldId,
                    CanHit = canHit,
                    OverrideAttackSpellArgs = context.OverrideAttackSpellArgs,
                },
            };
            SpellService.SendCastPlayerSpell(message);
        }

        spellType.CastWithoutCanCastCheck(GameState.ProjectileSystem, context, castSpellArgs);
    }

    /// <summary>
    /// Synchronizes removal of a projectile cast by a player from the server.
    /// </summary>
    /// <param name="msg">Message containing details about the spell cast to remove.</param>
    public static void SyncRemoveCastPlayerSpell(RemoveCastPlayerSpellMessage msg)
    {
        // Removals for players not present locally are ignored.
        if (!GameState.PlayerCharacters.TryGetValue(msg.PlayerId, out var playerCharacter))
        {
            return;
        }

        var entityId = playerCharacter.Character.EntityId;

        // The projectile is matched by cast id, part and owner, so equal cast ids from different
        // players do not clash.
        GameState.ProjectileSystem!.RemoveCastSpellProjectile(msg.CastId, msg.Part, entityId);
    }

    /// <summary>
    /// Synchronizes removal of a projectile cast by an entity from the server.
    /// </summary>
    /// <param name="msg">Message containing details about the entity-cast spell to remove.</param>
    public static void SyncRemoveCastEntitySpell(RemoveCastEntitySpellMessage msg)
    {
        GameState.ProjectileSystem!.RemoveCastSpellProjectile(msg.CastId, msg.Part, msg.OwnerId);
    }
}
