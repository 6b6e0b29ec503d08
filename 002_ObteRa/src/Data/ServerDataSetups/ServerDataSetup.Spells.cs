using DorleZa.Shared.Helpers;
using ObteRa.Data.DataModels;
using ObteRa.Database;
using ObteRa.Entities;
using ObteRa.Entities.Bridge;
using ObteRa.MessageModels.Bosses;
using ObteRa.Models.Boss;
using ObteRa.Models.Spells;
using ObteRa.Server;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using ObteRa.ServerServices;
using ObteRa.SyncStrategies;
using Shared;
using Shared.Aura.Args;
using Shared.Combat.Projectiles;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Projectiles.ProjectileFactory;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models.Auras;

namespace ObteRa.Data.ServerDataSetups;

/// <summary>
/// The server's side of the spell types that the spell data names (the client's is
/// ClientDataSetup.SetupSpellTypes).
/// </summary>
public partial class ServerDataSetup
{
    /// <summary>
    /// Each spell type's check and casting on the server. The attacks cast their projectiles and
    /// hits into the world's projectiles through the shared spell code, where the server deals the
    /// damage (and puts on the auras) of its own entities' casts on what is not a player; what only
    /// the casting player's client shows or starts (placing, hooking, an action's progress, a
    /// raid's question, healing players) does nothing here; what the server does for the client's
    /// cast (summoning, unlocking a reward, weather, a boss's reset, a script) is done.
    /// </summary>
    public static List<ServerSpellTypeData> SetupSpellTypes()
    {
        return
        [
            new() { Id = "spelltype:cone_attack", Spell = new ServerSimpleSpell(context => SharedConeAttackSpell.CanCast(context.Context), (system, context, args) =>
            {
                CastSpell.OnUpdateDelegate rotate = (_, spell, projectileId) => SharedConeAttackSpell.Rotate(spell, projectileId);
                var (baseArgs, coneArgs) = SharedConeAttackSpell.GetProjectileArgs(system, context.Context, args,
                    ((ConeAttackSpellArgs)context.Context.SpellTypeArgs).RotateAlongOwnerEntity ? rotate : null!);
                SharedProjectileFactory.CreateConeProjectile(system, context.Context.CastingEntity, Owned(baseArgs), coneArgs);
            }) },
            new() { Id = "spelltype:line_attack", Spell = new ServerSimpleSpell(context => SharedLineAttackSpell.CanCast(context.Context), (system, context, args) =>
            {
                var (baseArgs, lineArgs) = SharedLineAttackSpell.GetProjectileArgs(system, context.Context, args,
                    ((LineAttackSpellArgs)context.Context.SpellTypeArgs).GrowOverTime ? SharedLineAttackSpell.UpdateLineCollision : null!);
                SharedProjectileFactory.CreateLineProjectile(system, context.Context.CastingEntity, Owned(baseArgs), lineArgs);
            }) },
            new() { Id = "spelltype:single_projectile_attack", Spell = new ServerSimpleSpell(context => SharedSingleProjectileAttackSpell.CanCast(context.Context), (system, context, args) =>
            {
                var (baseArgs, singleArgs) = SharedSingleProjectileAttackSpell.GetProjectileArgs(system, context.Context, args);
                SharedProjectileFactory.CreateSingleProjectile(system, context.Context.CastingEntity, Owned(baseArgs), singleArgs);
            }) },
            new() { Id = "spelltype:multiple_projectile_attack", Spell = new ServerSimpleSpell(context => SharedMultipleProjectileAttackSpell.CanCast(context.Context), (system, context, args) =>
            {
                var projectiles = new List<(BaseProjectileArgs, SingleProjectileArgs)>();
                SharedMultipleProjectileAttackSpell.CreateProjectiles(system, context.Context, args, projectiles);
                // Each projectile of the volley has its own part index, from 1.
                short part = 0;
                foreach (var (baseArgs, singleArgs) in projectiles)
                {
                    SharedProjectileFactory.CreateSingleProjectile(system, context.Context.CastingEntity, Owned(baseArgs), singleArgs, ++part);
                }
            }) },
            new() { Id = "spelltype:area_of_effect", Spell = new ServerSimpleSpell(context => SharedAreaOfEffectSpell.CanCast(context.Context), (system, context, args) =>
            {
                var (baseArgs, areaArgs) = SharedAreaOfEffectSpell.GetProjectileArgs(system, context.Context, args, (hit, spell) =>
                {
                    if (hit.Victim is { } victim && victim.Mask.HasFlags(Component.Health))
                    {
                        ApplyAuraOnOwnHit(spell, victim, ((AreaOfEffectSpellArgs)spell.Context.SpellTypeArgs).ApplyAuraId, null);
                    }
                });
                SharedProjectileFactory.CreateAreaOfEffectProjectile(system, context.Context.CastingEntity, Owned(baseArgs), areaArgs);
            }) },
            new() { Id = "spelltype:linear_shockwave", Spell = new ServerSimpleSpell(context => SharedLinearShockwaveSpell.CanCast(context.Context), (system, context, args) =>
            {
                var (baseArgs, singleArgs) = SharedLinearShockwaveSpell.GetProjectileArgs(system, context.Context, args);
                SharedProjectileFactory.CreateSingleProjectile(system, context.Context.CastingEntity, Owned(baseArgs), singleArgs);
            }) },
            new() { Id = "spelltype:explosion", Spell = new ServerSimpleSpell(context => SharedExplosionSpell.CanCast(context.Context), (system, context, args) =>
            {
                var (baseArgs, areaArgs) = SharedExplosionSpell.GetProjectileArgs(system, context.Context, args);
                SharedProjectileFactory.CreateAreaOfEffectProjectile(system, context.Context.CastingEntity, Owned(baseArgs), areaArgs);
            }) },
            // A crop's, a construction's or a tile's cast only starts the player's placing on its
            // client; its item is spent by the placing's request (get-place-crop,
            // get-place-construction, worldtiles-fill-rectangle), so the server casts nothing, which
            // would spend it first.
            new() { Id = "spelltype:place_tile", Spell = new ServerSimpleSpell(_ => CanCastSpellResult.No, _ => { }) },
            new() { Id = "spelltype:place_crop", Spell = new ServerSimpleSpell(_ => CanCastSpellResult.No, _ => { }) },
            new() { Id = "spelltype:place_construction", Spell = new ServerSimpleSpell(_ => CanCastSpellResult.No, _ => { }) },
            new() { Id = "spelltype:heal", Spell = new ServerSimpleSpell(CanCastHeal, context =>
            {
                var args = (HealSpellArgs)context.Context.SpellTypeArgs;
                var caster = context.Context.CastingEntity!;
                // Casters without a Stats component heal at the base amount.
                var modifier = caster.Mask.HasFlags(Component.Stats) ? caster.Stats.Get("HealingDoneModifier") : 1f;
                if (caster.System.GetEntityById(context.Context.Target) is { } target)
                {
                    if (args.InstantHeal * modifier > 0)
                    {
                        target.Heal(args.InstantHeal * modifier);
                    }

                    // Its slow part, SlowHeal over SlowHealTime in aura:slow_heal's ticks, and its
                    // auras (a potion's cooldown, a meal's) on the healed, told to the players.
                    if (args.SlowHeal * modifier > 0 && args.SlowHealTime > 0
                        && AuraDataBase.GetAuraOrNull(AuraIds.SlowHeal)?.GetStateArgs(new ApplyAuraContext()) is HealingOverTimeAuraArgs slow)
                    {
                        (slow.HealingPerTick, slow.Duration) = (args.SlowHeal * modifier * slow.TimeBetweenTicks / args.SlowHealTime, args.SlowHealTime);
                        AuraServerManager.TryApplyAuraToEntity(AuraIds.SlowHeal, target.ToServerEntity(), caster.Id, slow, SyncStrategy.SendToAll);
                    }

                    foreach (var auraId in args.ApplyAuraIds ?? [])
                    {
                        AuraServerManager.TryApplyAuraToEntity(auraId, target.ToServerEntity(), caster.Id, null, SyncStrategy.SendToAll);
                    }
                }
            }) },
            new() { Id = "spelltype:mass_heal", Spell = new ServerSimpleSpell(
                context => context.Context.SpellTypeArgs is MassHealSpellArgs && context.Context.Position != null ? CanCastSpellResult.CanCast : CanCastSpellResult.No,
                _ => { }) },
            new() { Id = "spelltype:instant_single_target", Spell = new ServerSimpleSpell(context => SharedInstantSingleTargetSpell.CanCast(context.Context), (system, context, args) =>
            {
                SharedInstantSingleTargetSpell.Cast(system, context.Context, args, !IsPlayerCast(context.Context), (hit, spell) =>
                {
                    var spellArgs = (InstantSingleTargetSpellArgs)spell.Context.SpellTypeArgs;
                    foreach (var applyAura in (spellArgs.ApplyAuras ?? []).Prepend(spellArgs.ApplyAura))
                    {
                        if (applyAura != null && hit.Victim is { } victim)
                        {
                            ApplyAuraOnOwnHit(spell, victim, applyAura.AuraId, applyAura.OverrideArgs);
                        }
                    }
                });
            }) },
            new() { Id = "spelltype:summon_creature", Spell = new ServerSimpleSpell(_ => CanCastSpellResult.CanCast, context =>
            {
                var args = (SummonCreatureSpellArgs)context.Context.SpellTypeArgs;
                EntityServerManager.SpawnEntity(new SpawnEntityArgs
                {
                    Id = args.SetIdOfSpawnedEntity ?? Guid.NewGuid(),
                    BaseId = args.SpawnBaseId,
                    WorldId = context.WorldId,
                    Position = context.Context.Position ?? context.Context.CastingEntity?.Position ?? Vector3.Zero,
                    Direction = context.Context.CastingEntity?.Direction ?? 0f,
                    Parameters = args.Parameters is { } parameters ? new Dictionary<string, string>(parameters) : null!,
                    EntityType = args.EntityType ?? default,
                    DynamicSpawn = args.IsDynamicSpawn,
                });
            }) },
            new() { Id = "spelltype:progression_unlock_spell", Spell = new ServerSimpleSpell(
                context => context.Context.SpellTypeArgs is UnlockProgressionSpellArgs { RewardId: { } rewardId } && !ServerGameState.UnlockedRewards.Contains(rewardId) ? CanCastSpellResult.CanCast : CanCastSpellResult.No,
                context => RewardsServerManager.UnlockReward(((UnlockProgressionSpellArgs)context.Context.SpellTypeArgs).RewardId!, context.Context.CastingEntity?.Id, SyncStrategy.SendToAll)) },
            new() { Id = "spelltype:line_grapple_hook", Spell = new ServerSimpleSpell(context => SharedLineGrappleHookSpell.CanCast(context.Context), (system, context, args) =>
            {
                var (baseArgs, singleArgs) = SharedLineGrappleHookSpell.GetProjectileArgs(system, context.Context, args);
                SharedProjectileFactory.CreateSingleProjectile(system, context.Context.CastingEntity, Owned(baseArgs), singleArgs);
            }) },
            new() { Id = "spelltype:hook", Spell = new ServerSimpleSpell(context => SharedHookSpell.CanCast(context.Context),
                (system, context, args) => SharedHookSpell.Cast(system, context.Context, args, !IsPlayerCast(context.Context))) },
            new() { Id = "spelltype:scripted", Spell = new ServerSimpleSpell(CanCastScripted, context =>
            {
                // A script runs for the player who cast it, on the target.
                if (ServerScriptsDataBase.ServerScriptsDataMap.TryGetValue(((ScriptedSpellArgs)context.Context.SpellTypeArgs).Script, out var script)
                    && PlayerServerService.JoinedPlayers.Values.FirstOrDefault(player => player.EntityId == context.Context.CastingEntity!.Id) is { } caster)
                {
                    script.Action(new ServerScriptDataArgs { CurrentPlayer = caster, GuidArg1 = context.Context.Target });
                }
            }) },
            // An action's cast only starts the player's wait on its client; its item is spent by the
            // spell that its client casts at the wait's end, so the server casts nothing here, which
            // would spend a second one.
            new() { Id = "spelltype:action_in_progress", Spell = new ServerSimpleSpell(_ => CanCastSpellResult.No, _ => { }) },
            new() { Id = "spelltype:reset_boss", Spell = new ServerSimpleSpell(CanCastResetBoss, context =>
            {
                // The boss's places where it is gone or beaten become available again, the owl's with its egg,
                // broken as the owl hatched, where it stood (its location's icon); everyone is told.
                var bossId = ((ResetBossSpellArgs)context.Context.SpellTypeArgs).BossId;
                foreach (var location in ServerGameState.BossLocations.Values.Where(location => location.BossId == bossId
                             && location.LocationState is BossLocationState.Resetting or BossLocationState.Cleansing))
                {
                    location.LocationState = BossLocationState.Available;
                    if (bossId == BossIds.MinervasOwl)
                    {
                        EntityServerManager.SpawnEntity(new SpawnEntityArgs { Id = Guid.NewGuid(), BaseId = EntityIds.OwlEgg, WorldId = ServerRunState.OutsideWorld!.Id,
                            Position = location.IconLocation.ToVector3Xy(), Parameters = new() { ["locationId"] = location.Id.ToString() } });
                    }

                    BaseServer.Instance.SendHostMessage("boss-spawn-location", new BossLocationMessage { Location = location }, SyncStrategy.SendToAll);
                }
            }) },
            // A war declaration starts its raid once the player confirms it (use-war-declaration), not
            // by its cast, which its client refuses as it asks: a cast spends nothing.
            new() { Id = "spelltype:start_raid", Spell = new ServerSimpleSpell(_ => CanCastSpellResult.No, _ => { }) },
            new() { Id = "spelltype:weather", Spell = new ServerSimpleSpell(
                context => context.Context.SpellTypeArgs is WeatherSpellArgs args && ServerWeatherDataBase.TryGetWeatherData(args.WeatherId, out _) ? CanCastSpellResult.CanCast : CanCastSpellResult.No,
                context =>
                {
                    var args = (WeatherSpellArgs)context.Context.SpellTypeArgs;
                    var position = context.Context.Position ?? context.Context.CastingEntity?.Position ?? Vector3.Zero;
                    WeatherServerManager.SpawnWeather(args.WeatherId, position.ToVector2(), args.Radius, args.Radius, args.Duration, Vector2.Zero);
                }) },
        ];
    }

    /// <summary>
    /// As on the client (ScriptedSpell): the shared check, then a player's script its own check of
    /// the player it is cast on (the satchel up to 6, the canteen only with favours).
    /// </summary>
    private static CanCastSpellResult CanCastScripted(ServerSpellCastingContext context)
    {
        var result = SharedScriptedSpell.CanCast(context.Context);
        if (result != CanCastSpellResult.CanCast || !ServerRunState.LoggedInPlayerCharacters.TryGetValue(context.Context.Target!.Value, out var player))
            return result;
        return ((ScriptedSpellArgs)context.Context.SpellTypeArgs).Script switch
        {
            ScriptedSpell_ScriptIds.BagSpaceIncreaseLvl1 => SharedScriptedSpell.CanCast_BagSpaceIncreaseLvl1(player.Character),
            ScriptedSpell_ScriptIds.ResetFavours => SharedScriptedSpell.CanCast_ResetFavours(player.Character),
            _ => result,
        };
    }

    /// <summary>
    /// As on the client (ResetBossSpell): the cyclops while no fight against it or its eye is live,
    /// any other boss while its place is Resetting or Cleansing.
    /// </summary>
    private static CanCastSpellResult CanCastResetBoss(ServerSpellCastingContext context)
    {
        if (context.Context.SpellTypeArgs is not ResetBossSpellArgs args)
            return CanCastSpellResult.No;
        if (args.BossId == BossIds.Cyclops)
            return ServerRunState.BossFights.Values.Any(fight => fight.BossId is BossIds.Cyclops or BossIds.CyclopsEye) ? CanCastSpellResult.No : CanCastSpellResult.CanCast;
        return ServerGameState.BossLocations.Values.FirstOrDefault(location => location.BossId == args.BossId)?.LocationState
            is BossLocationState.Resetting or BossLocationState.Cleansing ? CanCastSpellResult.CanCast : CanCastSpellResult.No;
    }

    /// <summary>
    /// As on the client: a caster, a target still in the world, and no blocking aura on the caster.
    /// </summary>
    private static CanCastSpellResult CanCastHeal(ServerSpellCastingContext context)
    {
        if (context.Context.SpellTypeArgs is not HealSpellArgs args || context.Context.CastingEntity is not { } caster
            || caster.System.GetEntityById(context.Context.Target) == null
            || (!string.IsNullOrEmpty(args.BlockingAuraId) && SharedEntityAuraManager.EntityHasAura(args.BlockingAuraId, caster)))
        {
            return CanCastSpellResult.No;
        }

        return CanCastSpellResult.CanCast;
    }

    private static bool IsPlayerCast(SpellCastingContext context) => context.CastingEntity != null && ServerSpellManagerBridge.IsPlayer(context.CastingEntity);

    /// <summary>
    /// A player's cast is its client's to deal (another peer's, to the server), as the client's
    /// projectile factory marks the casts of all but the local player.
    /// </summary>
    private static BaseProjectileArgs Owned(BaseProjectileArgs args)
    {
        args.CastSpell.OwnedByOtherPeer = args.CastSpell.Owner != null && ServerSpellManagerBridge.IsPlayer(args.CastSpell.Owner);
        return args;
    }

    /// <summary>
    /// The aura that a hit puts on, where the server deals the hit (its own cast, not on a player),
    /// told to the players as the hit's damage is.
    /// </summary>
    private static void ApplyAuraOnOwnHit(CastSpell spell, EntityWrapper victim, string? auraId, Shared.Aura.Args.AbstractAuraArgs? args)
    {
        if (auraId != null && spell.System.SpellManager.ShouldApplyDamage(spell.OwnedByOtherPeer, victim))
        {
            AuraServerManager.TryApplyAuraToEntity(auraId, victim.ToServerEntity(), spell.Owner?.Id, args, SyncStrategy.SendToAll);
        }
    }
}
