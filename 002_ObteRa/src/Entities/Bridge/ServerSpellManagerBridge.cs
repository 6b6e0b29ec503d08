/*
 * Connects the shared spell code to the server's state. Entities are looked up in
 * ServerGameState's entity map, a player is any entity whose id is a key of
 * ServerRunState.LoggedInPlayerCharacters, and equipped weapons come from that character's
 * equipment inventory in ServerGameState.Inventories. Casts are handed to SpellServerManager
 * inside a server casting context, and removed projectiles are announced to the players who have
 * the chunk loaded. Damage scaling reads the caster's stats, and only the single shared Instance
 * is ever created.
 */
using DorleZa.Shared.Models;
using ObteRa.Helpers;
using ObteRa.MessageModels.Spell;
using ObteRa.Models.Player;
using ObteRa.Models.Spells;
using ObteRa.Server;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Interfaces.Projectiles;
using Shared.Models.Items;
using Shared.Models.Player;
using Shared.Models.Spells;

namespace ObteRa.Entities.Bridge;

/// <summary>
/// The server's side of the shared spell code (its projectiles' hits, the auras' arguments), as
/// the client's spell manager bridge is the client's: the entities, players and world stats of the
/// server's state.
/// </summary>
public class ServerSpellManagerBridge : ISpellManagerBridge
{
    public static readonly ServerSpellManagerBridge Instance = new();

    private ServerSpellManagerBridge()
    {
    }

    public SpellDataModel GetSpellAndSanityCheck(string spellId, object overrideSpellTypeArgs)
    {
        return SpellServerManager.GetSpellAndSanityCheck(spellId, overrideSpellTypeArgs)!;
    }

    public void CastSnapshotSpell(SpellCastingContext context, CastSpellArgs castSpellArgs, ProjectileHitFlags canHit, Guid worldId, bool sendOnlineSync)
    {
        // CastByPlayer is worked out from the login map at cast time, and the casting entity stays
        // null when the context has none. This path always syncs to everyone.
        SpellServerManager.TryCastSnapshotSpell(new ServerSpellCastingContext
        {
            CastingEntity = context.CastingEntity?.ToServerEntity()!,
            CastByPlayer = context.CastingEntity != null && IsPlayer(context.CastingEntity),
            Context = context,
            WorldId = worldId,
        }, castSpellArgs, SyncStrategy.Everyone());
    }

    /// <summary>
    /// A projectile of a server entity's cast is gone: the players drop their copy of it.
    /// </summary>
    public void RemoveCastSpell(CastSpell castSpell, short projectilePartIndex, Vector2 position)
    {
        // A cast without an owner has no OwnerId to address, so no message is sent.
        if (castSpell.Owner is not { } owner)
        {
            return;
        }

        // Only players whose loaded chunks cover the projectile's position in the cast's world get
        // the message.
        BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("remove-spell-cast-entity", new RemoveCastEntitySpellMessage
        {
            OwnerId = owner.Id,
            CastId = castSpell.CastSpellArgs.CastId,
            Part = projectilePartIndex,
        }, position, SyncStrategy.Everyone(), castSpell.System.WorldId);
    }

    /// <summary>
    /// The server deals the damage of its own entities' casts, but to the players: each player's
    /// client applies what hits it, and each player's own casts are its client's to apply.
    /// </summary>
    public bool ShouldApplyDamage(bool ownedByOtherPeer, EntityWrapper? victim)
    {
        // For example, the server's own cast hitting a wolf gives true, hitting a player gives
        // false, and any cast owned by another peer gives false. A null victim gives true unless
        // the cast belongs to another peer.
        return !ownedByOtherPeer && (victim == null || !IsPlayer(victim));
    }

    public void ScaleDamageWithMagicStats(Guid castingEntityId, DamageTypesArray damageArray, AttackType attackType, float attackTypeBonusScale)
    {
        // A caster that is gone, or that has no Stats component, leaves damageArray unchanged;
        // otherwise its stats rewrite the array in place.
        if (GetEntityFromId(castingEntityId) is not { } caster || !caster.Mask.HasFlags(Component.Stats)) return;

        caster.Stats.GetCalculatedDamageTypesArray(damageArray, attackType, attackTypeBonusScale);
    }

    public DamageTypesArray? GetWeaponTypeBaseDamage(Guid castingEntityId, WeaponTypeEnum weaponType, float scale, AttackType attackType, float attackTypeBonusScale)
    {
        var equippedWeapon = GetEquippedWeapon(castingEntityId, weaponType);
        // Non-players, players with no weapon of this type, and weapons without WeaponStats all
        // give null, so the caller falls back.
        if (equippedWeapon?.Data.Equippable?.WeaponStats is null) return null;

        // The base damage is the average of the weapon's damage ranges, multiplied by scale.
        var damage = equippedWeapon.Data.Equippable.WeaponStats.DamageRanges.GetAverage();
        damage.Scale(scale);

        // With AttackType.None, or with no live entity for the id, the scaled base damage is
        // returned without stat bonuses.
        if (attackType == AttackType.None || GetEntityFromId(castingEntityId) is not { } weaponDamager) return damage;

        weaponDamager.Stats.GetCalculatedDamageTypesArray(damage, attackType, attackTypeBonusScale);

        return damage;
    }

    public bool HasWeaponEquipped(Guid castingEntityId, WeaponTypeEnum weaponType)
    {
        return GetEquippedWeapon(castingEntityId, weaponType) is not null;
    }

    public EntityWrapper? GetEntityFromId(Guid? entityId)
    {
        // Null ids, unknown ids and wrappers already marked Removed all give null.
        return entityId is { } id && ServerGameState.Entities.TryGetValue(id, out var model) && model.EntityWrapper is { Removed: false } entity ? entity : null;
    }

    public CharacterFlag? GetPlayerFlagValue(Guid? contextOwnerEntityId, string flagName)
    {
        // Gives null when the entity is not a logged-in player's or the character lacks the flag.
        return GetPlayerCharacter(contextOwnerEntityId) is { } character && character.Flags.TryGetValue(flagName, out CharacterFlag flag) ? flag : null;
    }

    public float GetWorldStatsValue(string worldStatId)
    {
        return ServerRunState.WorldStats.Get(worldStatId);
    }

    /// <summary>
    /// The logged-in player's character whose entity this is, or null.
    /// </summary>
    public static PlayerCharacterModel? GetPlayerCharacter(Guid? entityId)
    {
        return entityId is { } id && ServerRunState.LoggedInPlayerCharacters.TryGetValue(id, out ServerPlayerCharacter? player) ? player.Character : null;
    }

    /// <summary>
    /// Only the id is checked against the logged-in characters; whether the wrapper is removed is
    /// not.
    /// </summary>
    public static bool IsPlayer(EntityWrapper entity) => ServerRunState.LoggedInPlayerCharacters.ContainsKey(entity.Id);

    private static ItemInstanceModel? GetEquippedWeapon(Guid entityId, WeaponTypeEnum weaponType)
    {
        // The weapon is picked by weapon type from the equipment inventory's slots.
        return GetPlayerCharacter(entityId) is { } character
               && ServerGameState.Inventories.TryGetValue(character.CharacterInventoryModel.EquipmentInventoryId, out var equipment)
            ? EquipmentSimpleInventoryHelper.GetEquippedItemForWeaponType(equipment.InventorySlots, weaponType)
            : null;
    }
}
