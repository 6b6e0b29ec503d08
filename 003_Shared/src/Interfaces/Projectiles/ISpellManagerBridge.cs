/*
 * Interface the spell code uses for several jobs. It fetches and checks spell data, casts and
 * removes snapshot spells, and scales damage by magic stats or weapon type. It also looks up
 * entities and player flags and reads world stats.
 */
using System;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Helpers;
using Shared.Models.Items;
using Shared.Models.Player;
using Shared.Models.Spells;

namespace Shared.Interfaces.Projectiles;

public interface ISpellManagerBridge
{
    SpellDataModel GetSpellAndSanityCheck(string spellId, object overrideSpellTypeArgs);
    void CastSnapshotSpell(SpellCastingContext context, CastSpellArgs castSpellArgs, ProjectileHitFlags canHit,
        Guid worldId, bool sendOnlineSync);
    void RemoveCastSpell(CastSpell castSpell, short projectilePartIndex, Vector2 position);
    bool ShouldApplyDamage(bool ownedByOtherPeer, EntityWrapper victim);
    void ScaleDamageWithMagicStats(Guid castingEntityId, DamageTypesArray damageArray, AttackType attackType,
        float attackTypeBonusScale);
    DamageTypesArray GetWeaponTypeBaseDamage(Guid castingEntityId, WeaponTypeEnum weaponType, float scale, AttackType attackType,
        float attackTypeBonusScale);
    bool HasWeaponEquipped(Guid castingEntityId, WeaponTypeEnum sword);
    EntityWrapper GetEntityFromId(Guid? entityId);
    /// <summary>
    /// Returns a nullable CharacterFlag keyed by a string flag name such as those in
    /// PlayerCharacterFlagNames, so callers must handle null.
    /// </summary>
    CharacterFlag? GetPlayerFlagValue(Guid? contextOwnerEntityId, string flagName);
    /// <summary>
    /// Same signature as IEntitySystemBridge.GetWorldStatsValue.
    /// </summary>
    float GetWorldStatsValue(string worldStatId);
}
