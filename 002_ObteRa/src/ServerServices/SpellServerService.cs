using ObteRa.Entities;
using ObteRa.EventBus;
using ObteRa.MessageModels.Spell;
using ObteRa.Models.Spells;
using ObteRa.Server;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;
using Shared.Combat.Spells.Casting;
using Shared.Data;
using Shared.Helpers;

namespace ObteRa.ServerServices;

/// <summary>
/// The spells players cast, as their clients cast them already.
/// </summary>
public static class SpellServerService
{
    /// <summary>
    /// A player cast a spell: the server casts it as snapshot (spending the item it came from) and
    /// the other players are told.
    /// </summary>
    [EventBus("spells-cast-spell")]
    public static void OnReceive_CastSpell(PlayerCastSpellMessage message)
    {
        SpellCastingArgs casting = message.CastingContext;
        if (SpellDataBase.GetSpellOrNull(message.CastSpellArgs.SpellId) is not { } spell)
        {
            return;
        }

        ServerEntityModel? caster = casting.CastingEntityId is { } casterId ? ServerGameState.Entities.GetValueOrDefault(casterId) : null;
        var item = casting.ItemInstanceId is { } itemId ? ServerGameState.ItemInstances.GetValueOrDefault(itemId) : null;
        SpellServerManager.TryCastSnapshotSpell(new ServerSpellCastingContext
        {
            CastingEntity = caster!,
            CastByPlayer = true,
            WorldId = casting.WorldId,
            Context = new SpellCastingContext
            {
                Spell = spell,
                SpellTypeArgs = casting.OverrideSpellTypeArgs ?? spell.SpellTypeArgs,
                Direction = casting.Direction,
                Position = casting.Position,
                ItemData = item != null ? new SpellCastingContextItemData { ItemInstance = item } : null,
                OverrideAttackSpellArgs = casting.OverrideAttackSpellArgs,
                Target = message.Target,
                CastingEntity = caster?.EntityWrapper,
            },
        }, message.CastSpellArgs, SyncStrategy.SkipCurrentPeer());
    }

    /// <summary>
    /// A part of a player's cast ended (hit or ran out): it goes on the server, and the other
    /// players are told.
    /// </summary>
    [EventBus("remove-spell-cast")]
    public static void OnReceive_RemoveCastSpell(RemoveCastSpellMessage message)
    {
        if (ServerGlobals.CurrentPlayerCharacter is not { Character: var character } player
            || !ServerEntitySystemManager.WorldIdToSystemMap.TryGetValue(character.WorldId, out var systems))
        {
            return;
        }

        systems.ProjectileSystem.RemoveCastSpellProjectile(message.CastId, message.Part, character.EntityId);
        BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("remove-spell-cast-player", new RemoveCastPlayerSpellMessage
        {
            PlayerId = player.PlayerId, CastId = message.CastId, Part = message.Part,
        }, message.Position, SyncStrategy.SkipCurrentPeer(), character.WorldId);
    }
}
