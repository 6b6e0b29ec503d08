/*
 * Turns a spell ID into a cast that runs on the server and is then announced to clients.
 * TryCastSpell checks the ID with GetSpellAndSanityCheck, builds snapshot args with
 * CreateSpellArgs, and hands both to TryCastSnapshotSpell. TryCastSnapshotSpell checks the spell
 * again, asks the spell type's logic whether the cast is allowed, and may spend one item. It then
 * runs the logic in the world's projectile system and sends an "spells-on-spell-cast" message.
 * CastNonPlayerWeaponSpell follows the same path from a ready-made context, but skips the ID check
 * and item use. Each snapshot, chained ones included, takes its cast ID from the shared
 * NextSpellCastId counter.
 */
using ObteRa.Database;
using ObteRa.Entities;
using ObteRa.MessageModels.Spell;
using ObteRa.Models.Spells;
using ObteRa.Server;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Aura.Args;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Shared.Helpers;
using Shared.Models.Items;
using Shared.Models.Spells;
using ObteRa.SyncStrategies;

namespace ObteRa.ServerManagers;

public static class SpellServerManager
{
    /// <summary>
    /// Shared by every CreateSpellArgs call, including the recursive calls for chained spells, so
    /// one cast can use up several IDs.
    /// </summary>
    public static ushort NextSpellCastId;

    /// <summary>
    /// Logs a warning and returns null on each of three failures: the ID is unknown, the override
    /// args have a different runtime type than the spell's default args, or the spell type has no
    /// server logic entry.
    /// </summary>
    public static SpellDataModel? GetSpellAndSanityCheck(string spellId, object? overrideSpellTypeArgs)
    {
        var spell = Shared.Data.SpellDataBase.GetSpellOrNull(spellId);

        if (spell == null)
        {
            ServerWarningHelper.Warning($"SpellServerManager: Couldn't find spell with ID {spellId}");
            return null;
        }

        // The types are compared exactly, so an override whose type only derives from the default
        // args type is still rejected.
        if (overrideSpellTypeArgs != null && overrideSpellTypeArgs.GetType() != spell.SpellTypeArgs.GetType())
        {
            ServerWarningHelper.Warning($"SpellServerManager: Override arguments are not compatible with the cast spell.");
            return null;
        }

        // Once a spell passes this check, looking up its SpellTypeId in ServerSpellTypeDataMap
        // can't miss.
        if (!ServerSpellTypesDataBase.ServerSpellTypeDataMap.ContainsKey(spell.SpellTypeId))
        {
            ServerWarningHelper.Warning($"SpellServerManager: Unknown spelltype {spell.SpellTypeId}");
            return null;
        }

        return spell;
    }
    /// <summary>
    /// Chained spells are built depth-first before the parent takes its own ID. For example, if
    /// spell A chains B and the counter stands at 7, B gets CastId 7 and A gets 8.
    /// </summary>
    public static CastSpellArgs? CreateSpellArgs(SpellDataModel? spell, AttackSpellArgs? overrideAttackSpellArgs, ServerEntityModel? castingEntity)
    {
        // A null spell passes straight through, so the result of GetSpellAndSanityCheck can be
        // handed in unchecked.
        if (spell == null)
        {
            return null;
        }

        var chainedSpells = new List<(SpellEvent ChainSpellEvent, CastSpellArgs CastSpellArgs, Target Target)>();

        if (spell.ChainSpells != null)
        {
            foreach (var chainSpell in spell.ChainSpells)
            {
                var chainSpellData = GetSpellAndSanityCheck(chainSpell.ChainSpell, null);
                // Chained spells get no overrides, so they snapshot their own default attack args
                // but share the parent's casting entity.
                var castSpellArgs = CreateSpellArgs(chainSpellData, null, castingEntity);

                // One invalid link anywhere in the chain makes the whole result null. Cast IDs
                // already taken by earlier links stay used.
                if (castSpellArgs == null)
                {
                    return null;
                }

                chainedSpells.Add((chainSpell.SpellEvent, castSpellArgs, chainSpell.Target));
            }
        }

        var snapShotArgs = new CastSpellArgs()
        {
            CastId = NextSpellCastId++,
            SpellId = spell.Id,
            SpellChains = chainedSpells.ToArray(),
            SnapShotData = SharedSpellHelper.CreateSnapshotData(overrideAttackSpellArgs ?? spell.AttackSpellArgs, castingEntity?.EntityWrapper),
        };

        return snapShotArgs;
    }
    /// <summary>
    /// Returns nothing, so callers can't tell whether the cast went ahead. The spell in the context
    /// is not checked here.
    /// </summary>
    public static void CastNonPlayerWeaponSpell(ServerSpellCastingContext context, CastSpellArgs castSpellArgs, SyncStrategy syncStrategy)
    {
        if (!ServerEntitySystemManager.WorldIdToSystemMap.TryGetValue(context.WorldId, out var entitySystemPair))
        {
            return;
        }

        // The indexer throws if the spell type has no entry, because this path never runs
        // GetSpellAndSanityCheck.
        var spellLogic = ServerSpellTypesDataBase.ServerSpellTypeDataMap[context.Context.Spell.SpellTypeId];
        var canCast = spellLogic.CanCast(context);

        // A WhileCasting result is refused here without a warning for non-player casters. Player
        // casts fall through to the warning below, and neither goes ahead.
        if (canCast == CanCastSpellResult.No || (!context.CastByPlayer && canCast == CanCastSpellResult.WhileCasting))
        {
            return;
        }

        if (canCast == CanCastSpellResult.WhileCasting)
        {
            ServerWarningHelper.Warning($"{nameof(SpellServerManager)}.{nameof(CastNonPlayerWeaponSpell)}: Failed to cast spell {context.Context.Spell.SpellTypeId} - Caster: {context.CastingEntity?.Id} - ArgsType: {context.Context.SpellTypeArgs.GetType()}");
            return;
        }

        // The server logic runs before clients are told about the cast.
        spellLogic.CastWithoutCanCastCheck(entitySystemPair.ProjectileSystem, context, castSpellArgs);

        var spellCastingContext = context.Context;

        // Sends the same overrides and whitelist the server used, so clients can repeat the cast
        // the same way.
        SpellCastArgs spellCastArgs = new()
        {
            Direction = spellCastingContext.Direction,
            CastingEntityId = spellCastingContext.CastingEntity?.Id,
            Position = spellCastingContext.Position,
            OverrideSpellTypeArgs = spellCastingContext.SpellTypeArgs,
            OverrideAttackSpellArgs = spellCastingContext.OverrideAttackSpellArgs,
            WhitelistEntities = spellCastingContext.WhitelistEntities,
        };

        // The message is sent around the context position, or the caster's position if the context
        // has none. A cast with neither a position nor a caster fails at the null-forgiving
        // access.
        BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks(
            "spells-on-spell-cast",
            new OnSpellCastMessage()
            {
                CastSpellArgs = castSpellArgs,
                CastContext = spellCastArgs,
                Target = spellCastingContext.Target,
            },
            spellCastingContext.Position?.ToVector2() ?? context.CastingEntity!.Position.ToVector2(),
            syncStrategy,
            context.WorldId
        );
    }
    /// <summary>
    /// Builds the context from loose arguments and syncs to SyncStrategy.Everyone(). When no
    /// override is given, the spell's default type args are used.
    /// </summary>
    public static bool TryCastSpell(string spellId, Vector3? position, float? direction, ServerEntityModel? castingEntity,
        SpellCastingContextItemData? itemData, object? overrideSpellTypeArgs, AttackSpellArgs? overrideAttackSpellArgs, Guid worldId, Guid? target = null, bool castByPlayer = false)
    {
        var spell = GetSpellAndSanityCheck(spellId, overrideSpellTypeArgs);

        if (spell == null)
        {
            return false;
        }

        CastSpellArgs? snapShotArgs = CreateSpellArgs(spell, overrideAttackSpellArgs, castingEntity);

        // The spell is non-null at this point, so a null here means a chained spell failed its
        // check.
        if (snapShotArgs == null)
        {
            ServerWarningHelper.Warning($"Error creating spell args for spell with ID {spell.Id}");
            return false;
        }

        // TryCastSnapshotSpell checks the spell a second time, this time against the snapshot's
        // SpellId.
        return TryCastSnapshotSpell(new ServerSpellCastingContext()
        {
            CastingEntity = castingEntity,
            Context = new SpellCastingContext()
            {
                Spell = spell,
                SpellTypeArgs = overrideSpellTypeArgs ?? spell.SpellTypeArgs,
                Direction = direction,
                ItemData = itemData,
                Position = position,
                OverrideAttackSpellArgs = overrideAttackSpellArgs,
                Target = target,
                CastingEntity = castingEntity?.EntityWrapper,
            },
            CastByPlayer = castByPlayer,
            WorldId = worldId,
        }, snapShotArgs, SyncStrategy.Everyone());
    }

    // Most clientside stuff is done in OnSpellCastMessage packet
    public static bool TryCastSnapshotSpell(ServerSpellCastingContext context, CastSpellArgs castSpellArgs, SyncStrategy syncStrategy)
    {
        // Returns false if the world is unknown, the spell fails its check, the cast is refused,
        // or the item can't be used. Returns true only after the logic has run and the message has
        // been sent.
        if (!ServerEntitySystemManager.WorldIdToSystemMap.TryGetValue(context.WorldId, out var entitySystemPair))
        {
            return false;
        }

        // The check uses the ID carried in the snapshot, not context.Context.Spell, with the
        // context's type args as the override to compare.
        var spell = GetSpellAndSanityCheck(castSpellArgs.SpellId, context.Context.SpellTypeArgs);

        if (spell == null)
        {
            return false;
        }

        var spellLogic = ServerSpellTypesDataBase.GetSpellTypeOrMissing(spell.SpellTypeId);
        var canCast = spellLogic.CanCast(context);

        if (canCast == CanCastSpellResult.No || (!context.CastByPlayer && canCast == CanCastSpellResult.WhileCasting))
        {
            return false;
        }

        if (canCast == CanCastSpellResult.WhileCasting)
        {
            ServerWarningHelper.Warning($"{nameof(SpellServerManager)}.{nameof(TryCastSnapshotSpell)}: Failed to cast spell {spell.Id} - Caster: {context.CastingEntity?.Id} - ArgsType: {context.Context.SpellTypeArgs.GetType()}");
            return false;
        }

        ItemInstanceModel? itemInstance = null;

        // The item is spent only after CanCast allows the cast, so a refused cast costs nothing.
        // If spending fails, nothing is cast.
        if (context.Context.ItemData is { } itemData)
        {
            itemInstance = itemData.ItemInstance;

            if (!ItemInstanceServerManager.UseExpendItem(itemInstance, amount: 1))
            {
                ServerWarningHelper.Warning($"TryCastSnapshotSpell failed because we can't use item with ID: {itemInstance.Data.Id}");
                return false;
            }
        }

        spellLogic.CastWithoutCanCastCheck(entitySystemPair.ProjectileSystem, context, castSpellArgs);

        SpellCastArgs spellCastArgs = new()
        {
            Direction = context.Context.Direction,
            CastingEntityId = context.CastingEntity?.Id,
            Position = context.Context.Position,
            OverrideSpellTypeArgs = context.Context.SpellTypeArgs,
            OverrideAttackSpellArgs = context.Context.OverrideAttackSpellArgs,
            WhitelistEntities = context.Context.WhitelistEntities,
        };

        // Unlike CastNonPlayerWeaponSpell, this message carries the item instance that was spent,
        // if there was one.
        BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks(
            "spells-on-spell-cast",
            new OnSpellCastMessage()
            {
                ItemInstance = itemInstance,
                CastSpellArgs = castSpellArgs,
                CastContext = spellCastArgs,
                Target = context.Context.Target,
            },
            context.Context.Position?.ToVector2() ?? context.CastingEntity!.Position.ToVector2(),
            syncStrategy,
            context.WorldId
        );

        return true;
    }
}
