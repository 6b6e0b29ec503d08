/*
 * Supplies the shared spell code with client-side lookups and actions through one shared Instance,
 * mostly by forwarding to SpellManager, SpellService and GameState. Lookups for unknown entities
 * or players return null or false, or leave the damage array unchanged. Damage helpers work on a
 * DamageTypesArray: weapon damage starts from the equipped weapon's average range, is scaled, and
 * is then adjusted by the caster's stats.
 */
using System;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Multiplayer;
using Calratec.Multiplayer.Models;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Helpers;
using Shared.Interfaces.Projectiles;
using Shared.Models;
using Shared.Models.Items;
using Shared.Models.Player;
using Shared.Models.Spells;
using Shared.Entity.Components;

namespace Calratec.Combat;

public class ClientSpellManagerBridge : ISpellManagerBridge
{
    /// <summary>
    /// The private constructor below makes this field the only instance, and every caller shares
    /// it.
    /// </summary>
    public static readonly ClientSpellManagerBridge Instance = new ClientSpellManagerBridge();
    
    private ClientSpellManagerBridge() {}
    
    public SpellDataModel GetSpellAndSanityCheck(string spellId, object? overrideSpellTypeArgs)
    {
        return SpellManager.GetSpellAndSanityCheck(spellId, overrideSpellTypeArgs);
    }

    public void CastSnapshotSpell(SpellCastingContext context, CastSpellArgs castSpellArgs, ProjectileHitFlags canHit, Guid worldId, bool sendOnlineSync)
    {
        SpellManager.CastSnapshotSpell(context, castSpellArgs, canHit, worldId, true);
    }

    public void RemoveCastSpell(CastSpell castSpell, short projectilePartIndex, Vector2 position)
    {
        // The removal is sent through SpellService with the cast id, part index and position
        // rather than applied locally here.
        SpellService.SendRemoveCastSpell(castSpell.CastSpellArgs.CastId, projectilePartIndex, position);
    }

    /// <summary>
    /// Damage from this client's own casts always applies, while damage from another peer's cast
    /// applies only when the victim is the local player. Example: a remote player's projectile
    /// hitting a monster returns false, but hitting the local player returns true.
    /// </summary>
    public bool ShouldApplyDamage(bool ownedByOtherPeer, EntityWrapper? victim)
    {
        if (!ownedByOtherPeer) return true;

        return PlayerHelper.IsLocalPlayer(victim);
    }

    public void ScaleDamageWithMagicStats(Guid castingEntityId, DamageTypesArray damageArray, AttackType attackType, float attackTypeBonusScale)
    {
        // Returns with damageArray untouched when the caster is unknown or has no Stats component,
        // so the caller keeps unscaled damage.
        if (!GameState.Entities.TryGetValue(castingEntityId, out EntityWrapper? caster)) return;
        if (!caster.Mask.HasFlags(Shared.Entity.Components.Component.Stats)) return;
        
        // Any return value of this call is discarded, so its effect can only reach the caller
        // through damageArray.
        caster.Stats.GetCalculatedDamageTypesArray(damageArray, attackType, attackTypeBonusScale);
    }

    public DamageTypesArray? GetWeaponTypeBaseDamage(Guid castingEntityId, WeaponTypeEnum weaponType, float scale, AttackType attackType, float attackTypeBonusScale)
    {
        // Null is returned when the entity is not a player, or when no weapon of this type with
        // weapon stats is equipped.
        if(!GameState.TryGetPlayerForEntityId(castingEntityId, out ClientPlayerCharacter player)) return null;
        var equippedWeapon = PlayerEquipmentHelper.GetEquippedItemForWeaponType(player.Character.CharacterInventoryModel.EquipmentInventoryId, weaponType);
        if(equippedWeapon?.Data.Equippable?.WeaponStats is null) return null;
        
        // Starts from the average of the weapon's damage ranges and multiplies it by scale. For
        // example, an average of 10 with a scale of 1.5 gives 15 before stats.
        var damage = equippedWeapon.Data.Equippable.WeaponStats.DamageRanges.GetAverage();
        damage.Scale(scale);

        // With AttackType.None, or when no entity is found, stat adjustment is skipped and the
        // scaled weapon damage is returned as is.
        if (attackType == AttackType.None || !GameState.TryGetEntity(castingEntityId, out EntityWrapper weaponDamager,"GetWeaponTypeBaseDamage")) return damage;
        
        weaponDamager.Stats.GetCalculatedDamageTypesArray(damage, attackType, attackTypeBonusScale);
        
        return damage;
    }

    public bool HasWeaponEquipped(Guid castingEntityId, WeaponTypeEnum weaponType)
    {
        if(!GameState.TryGetPlayerForEntityId(castingEntityId, out ClientPlayerCharacter player)) return false;
        
        return PlayerEquipmentHelper.GetEquippedItemForWeaponType(player.Character.CharacterInventoryModel.EquipmentInventoryId, weaponType) is not null;
    }

    public EntityWrapper? GetEntityFromId(Guid? entityId)
    {
        // A null id and an id missing from GameState.Entities both give null.
        return entityId is not {} id || !GameState.Entities.TryGetValue(id, out EntityWrapper? entity) ? null : entity;
    }

    public CharacterFlag? GetPlayerFlagValue(Guid? contextOwnerEntityId, string flagName)
    {
        // Null when the id is null, when it does not belong to a player, or when the player has no
        // flag with that name.
        return contextOwnerEntityId is not {} ownerId || !GameState.TryGetPlayerForEntityId(ownerId, out ClientPlayerCharacter? player) ? null 
            : player.Character.Flags.TryGetValue(flagName, out CharacterFlag flag) ? flag : null;
    }

    public float GetWorldStatsValue(string worldStatId)
    {
        return GameState.GetWorldStat(worldStatId);
    }
}
