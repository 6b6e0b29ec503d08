using ObteRa.Database;
using ObteRa.MessageModels;
using ObteRa.Server;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;
using ObteRa.ServerServices;
using DorleZa.Shared.Helpers;
using Shared;
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Helpers;
using Shared.Models.DropTables;
using Shared.Entity.Components;
using Shared.Interfaces.Entity;
using Shared.Models.Auras;
using Shared.Models.Items;
using Shared.Models.Spells;

namespace ObteRa.Entities.Bridge;

/// <summary>
/// What the server's entity systems ask of the server, as the client's entity system bridge asks
/// the client: auras built from the server's aura types, the players' global, favour and blessing
/// auras and equipment from their state, the entities' casts through the server's spells, the damage
/// the server deals told to the players, the entities killed taken out of the game with what they
/// drop.
/// </summary>
public class ServerEntitySystemBridge : IEntitySystemBridge
{
    public static readonly ServerEntitySystemBridge Instance = new();

    /// <summary>
    /// Shared buffer that GetFavourAndGlobalAuras clears and refills on every call, so each result
    /// is valid only until the next call.
    /// </summary>
    private static readonly List<AbstractAura<EntityWrapper>> ReuseList = new();

    private ServerEntitySystemBridge()
    {
    }

    /// <summary>
    /// The entities that the simulation removed itself (the owl's body deleted once its death has
    /// played), still in the game state; they leave it with the killed ones (RemoveKilled).
    /// </summary>
    private static readonly List<(Guid EntityId, EntityRemoveInfo RemoveInfo)> Removed = new();

    /// <summary>
    /// The game state keeps its record while the entity is only taken out of the simulation: an
    /// entity leaves it when the players' clients report its end (a death and what it drops), the
    /// server removes it, or its simulation does.
    /// </summary>
    public void OnEntityRemove(EntityWrapper entity, EntityRemoveInfo removeInfo)
    {
        if (ServerGameState.Entities.TryGetValue(entity.Id, out var model) && model.EntityWrapper == entity)
        {
            Removed.Add((entity.Id, removeInfo));
        }
    }

    /// <summary>
    /// Only the players have skills, so every other entity gets 0.
    /// </summary>
    public float GetSkillDamageMultiplier(EntityWrapper entity, string skillId)
    {
        return ServerSpellManagerBridge.GetPlayerCharacter(entity.Id) is { } character ? character.Skills.CharacterSkills[skillId].CurrentValue : 0;
    }

    /// <summary>
    /// A boss's fights take its health. Damage that the server dealt itself (not a player's hit it
    /// was told of) is told to the players near the victim.
    /// </summary>
    public void OnEntityTookDamage(EntityWrapper entity, float actualDamage, float displayDamage, float blockedDamage, DamageInfo damageInfo,
        float beforeDamagedHealth, bool countAsHit)
    {
        BossServerManager.OnBossEntityDamaged(entity);
        if (damageInfo.FromNetwork || (actualDamage < 0 && !countAsHit))
        {
            return;
        }

        BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("entity-deal-damage", new DealDamageMessage
        {
            Damage = actualDamage,
            BeforeHealth = beforeDamagedHealth,
            NewHealth = entity.Health,
            OwnerId = damageInfo.SourceEntity?.Id,
            VictimId = entity.Id,
            DamageVfx = damageInfo.DamageVfx,
            HitPosition = damageInfo.HitPosition,
            HitVelocity = damageInfo.HitVelocity,
            ShowDamageText = damageInfo.ShowDamageText,
            HitInfo = damageInfo.HitInfo,
            DamageSourceType = damageInfo.DamageSourceType,
            AttackType = damageInfo.AttackType,
            SpellId = damageInfo.SpellId,
        }, entity.Position2, SyncStrategy.SendToAll, entity.System.WorldId);
    }

    /// <summary>
    /// A player's hit is its own client's to deal: the server takes it only when told of it.
    /// </summary>
    public bool IgnoreDoDamage(DamageInfo damageInfo)
    {
        return damageInfo.SourceEntity != null && ServerSpellManagerBridge.IsPlayer(damageInfo.SourceEntity) && !damageInfo.FromNetwork;
    }

    public void CastSpell(string spellId, Vector3 position, float direction, EntityWrapper castingEntity, object overrideSpellTypeArgs,
        AttackSpellArgs overrideAttackSpellArgs, Guid? target = null, ProjectileHitFlags canHit = ProjectileHitFlags.NoSharedFaction)
    {
        SpellServerManager.TryCastSpell(spellId, position, direction, castingEntity.ToServerEntity(), null, overrideSpellTypeArgs, overrideAttackSpellArgs,
            castingEntity.System.WorldId, target);
    }

    public void CastSnapshotSpell(CastSpellArgs castSpellArgs, Vector3 position, float direction, EntityWrapper castingEntity,
        object overrideSpellTypeArgs, AttackSpellArgs overrideAttackSpellArgs, Guid? target = null,
        ProjectileHitFlags canHit = ProjectileHitFlags.NoSharedFaction)
    {
        // An unknown or invalid spell returns without casting and without reporting an error.
        var spell = SpellServerManager.GetSpellAndSanityCheck(castSpellArgs.SpellId, overrideSpellTypeArgs);
        if (spell == null)
            return;

        ServerSpellManagerBridge.Instance.CastSnapshotSpell(new SpellCastingContext
        {
            Spell = spell,
            Direction = direction,
            CastingEntity = castingEntity,
            OverrideAttackSpellArgs = overrideAttackSpellArgs,
            Position = position,
            SpellTypeArgs = overrideSpellTypeArgs ?? spell.SpellTypeArgs,
            Target = target,
        }, castSpellArgs, canHit, castingEntity.System.WorldId, true);
    }

    public void ApplyKnockback(EntityWrapper victim, Vector3 knockBackVelocity, float duration)
    {
    }

    /// <summary>
    /// A flint thrown against a stone breaks there (the client's FlintController sounds the break
    /// of a collision's removal) into two flint shards.
    /// </summary>
    public void OnThrownHit(EntityWrapper entityWrapper, bool kill)
    {
        // Where its flight was taking it as it hit.
        Vector3 at = entityWrapper.Position + entityWrapper.Velocity * entityWrapper.Fdt;
        if (entityWrapper.BaseGuid != EntityIds.FlintEntityGuid || !entityWrapper.System.GetEntitiesTouchingCircleArea(at.ToVector2(),
                entityWrapper.Shape.GetBoundingBoxRectangle(Vector2.Zero).Width / 2 + 1, at.Z, at.Z + entityWrapper.CollisionHeight).Exists(other => other.BaseGuid == EntityIds.StoneResourceEntityGuid))
        {
            return;
        }

        WorldItemServerManager.SpawnNewItemAsWorldItem("material:flint_shard", 2, entityWrapper.Position, Vector3.Zero, entityWrapper.WorldId);
        entityWrapper.System.RemoveEntity(entityWrapper.Eid, new EntityRemoveInfo { RemoveType = EntityRemoveType.EntityCollision });
    }

    /// <summary>
    /// A player's equipment inventory in the game state; null for every other entity.
    /// </summary>
    public IReadOnlyCollection<ItemInstanceModel> GetEquippedItems(EntityWrapper entity)
    {
        return ServerSpellManagerBridge.GetPlayerCharacter(entity.Id) is { } character
               && ServerGameState.Inventories.TryGetValue(character.CharacterInventoryModel.EquipmentInventoryId, out var equipment)
            ? equipment.InventorySlots!
            : null!;
    }

    /// <summary>
    /// The entities killed since the last update, with what their drop tables give and the player
    /// who killed them; they leave the game once the worlds have been stepped (RemoveKilled).
    /// </summary>
    private static readonly List<(Guid EntityId, DroppedGoods Goods, int? KillerPlayerId)> Killed = new();

    public void OnEntityKilled(DamageInfo damageInfo, OnKilledBehaviour handledInfo, float damageDone)
    {
        EntityWrapper victim = damageInfo.Victim;
        DroppedGoods goods = victim.Mask.HasFlags(Component.DropTable) ? LootServerManager.GenerateDroppedGoods(victim.DropTable, 0f) : new DroppedGoods { ItemAmounts = [] };
        int? killer = PlayerServerService.JoinedPlayers.Values.FirstOrDefault(player => player.EntityId is { } id && id == damageInfo.SourceEntity?.Id)?.Id;
        Killed.Add((victim.Id, goods, killer));
    }

    /// <summary>
    /// The killed entities leave the game state, what they drop lying where they died, and the
    /// players are told (EntityServerManager.RemoveAndDropGoods, a quest event of the kill); then
    /// those that the simulation removed.
    /// </summary>
    public static void RemoveKilled()
    {
        foreach (var (entityId, goods, killer) in Killed.ToArray())
        {
            EntityServerManager.RemoveAndDropGoods(entityId, goods, new EntityRemoveInfo { RemoveType = EntityRemoveType.Killed }, killer, null);
        }

        foreach (var (entityId, removeInfo) in Removed.ToArray())
        {
            EntityServerManager.RemoveEntity(entityId, removeInfo);
        }

        Killed.Clear();
        Removed.Clear();
    }

    /// <summary>
    /// Returns null for entities that are not logged-in players. Otherwise the list holds the
    /// global auras first, then the favour auras, then at most one blessing, of the types the server
    /// has. The list is the shared ReuseList.
    /// </summary>
    public IReadOnlyCollection<AbstractAura<EntityWrapper>> GetFavourAndGlobalAuras(EntityWrapper entity)
    {
        if (ServerSpellManagerBridge.GetPlayerCharacter(entity.Id) is not { } character)
            return null!;

        ReuseList.Clear();

        foreach (var auraId in ServerGameState.GlobalPlayerAuras)
        {
            AddAura(AuraDataBase.GetAuraOrMissing(auraId), null);
        }

        foreach (var favourIdPair in character.Skills.Favours)
        {
            // Favours with no data or no aura id are skipped without a warning.
            if (!FavourDataBase.TryGetFavour(favourIdPair.Key, out var favourData) || favourData.AuraId == null) continue;

            AddAura(AuraDataBase.GetAuraOrMissing(favourData.AuraId), null);
        }

        if (character.CurrentBlessing != null && BlessingsDataBase.GetBlessingOrNull(character.CurrentBlessing)?.GetAura?.Invoke(entity) is { } blessing)
        {
            AddAura(AuraDataBase.GetAuraOrMissing(blessing.Id), blessing.ModifiedArgs);
        }

        return ReuseList;

        void AddAura(EntityAuraInfo info, AbstractAuraArgs? args)
        {
            if (CreateAura(info, null, args) is { } aura)
            {
                ReuseList.Add(aura);
            }
        }
    }

    public AbstractAura<EntityWrapper> GetEntityAuraInstance(EntityAuraInfo auraInfo, Guid? ownerEntityId) => CreateAura(auraInfo, ownerEntityId, null)!;

    public float GetWorldStatsValue(string worldStatId) => ServerSpellManagerBridge.Instance.GetWorldStatsValue(worldStatId);

    /// <summary>
    /// The aura of the info, from the server's aura types, with the given args (else those its info
    /// makes); null when the server has no aura of its type.
    /// </summary>
    public static AbstractAura<EntityWrapper>? CreateAura(EntityAuraInfo info, Guid? ownerEntityId, AbstractAuraArgs? args)
    {
        if (!ServerEntityAuraTypesDataBase.ServerEntityAuraTypeDataMap.TryGetValue(info.AuraTypeId, out var create))
        {
            return null;
        }

        return create(info, new ApplyAuraContext { OwnerEntityId = ownerEntityId, SpellBridge = ServerSpellManagerBridge.Instance }, args!);
    }
}
