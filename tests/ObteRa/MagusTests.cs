/*
 * Runs the Mars and Venus magus controllers on bare entity systems, without a server loop, and
 * steps them by hand to check when they enter their stunned state. Each test sets up just the
 * components, health and stats the controller reads, then attaches and initializes the controller.
 * It then feeds the controller hits and fixed-length updates. The Mars test calls OnDamaged
 * directly with crafted damage results. The Venus test goes through the shared combat handler, so
 * the knockback velocity left on the entity can be read afterwards.
 */
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using ObteRa.Entities.ControllerSets.Fallen.SkeletonArcher;
using ObteRa.Entities.Controllers.Enemies;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Interfaces.Entity;
using Shared.Models.Stats;
using Tests.Shared;

namespace Tests.ObteRa;

// Venus's stun tells the clients through the server (BaseServer.Instance), as the test servers do.
[Collection(SharedDataCollection.Name)]
public class MagusTests
{
    /// <summary>
    /// Only the elapsed time is set; the total time stays zero.
    /// </summary>
    private static GameTime Step(double seconds) => new(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));

    [Fact]
    public void MarsIsStunnedOnlyByAKnockbackThatHitsItFromTheFront()
    {
        var system = new EntitySystem(2);
        var mars = new ServerMagusMarsController();
        EntityWrapper entity = system.NewEntityWrapper()!;
        entity.SetFlag(Component.SYSTEM_COMPONENT_STUN | Component.Health);
        entity.Health = 10;
        entity.Stats = new EntityStats();
        entity.Stats.SetBaseStats(new Dictionary<string, float>());
        // Sets a 45 degree threshold. The hits below push either straight along the facing or
        // straight against it, so each falls clearly on one side of that threshold.
        mars.AttachEntity(entity, new Parameters(new Dictionary<string, string> { ["is_facing_knockback_direction_angle_threshold_deg"] = "45" }));
        mars.EntityInitialize();
        mars.Update(Step(0.02));
        // Each hit deals 2 damage with a knockback of 1. Stun power is 1 unless given; a stun
        // power of 0 checks that a frontal hit without it does not stun.
        DamageResult Hit(Vector3 direction, float stun = 1f) => new()
        {
            TotalDamageTaken = 2, DamageInfo = null!,
            HitInfo = new HitInfo { StunPower = stun, Knockback = 1, KnockbackDirection = direction },
        };
        string Now() => mars.BehaviorMachine.StateMachine.CurrentState!.Name;

        // facing 0 (right): a push to the right comes from behind, a hit with no stun power does nothing
        mars.OnDamaged(Hit(Vector3.UnitX));
        mars.Update(Step(0.02));
        mars.OnDamaged(Hit(-Vector3.UnitX, stun: 0));
        mars.Update(Step(0.02));
        Assert.NotEqual("stunned", Now());

        // Opposite the facing, this push comes from the front with full stun power, the only case
        // here that stuns.
        mars.OnDamaged(Hit(-Vector3.UnitX));
        mars.Update(Step(0.02));
        Assert.Equal("stunned", Now());
    }

    [Fact]
    public void VenusStunnedByAHitIsPushedTowardsWhoDealtItAndStaysPutWhenNoOneDid()
    {
        var system = new EntitySystem(3) { Bridge = EmptyEntitySystemBridge.Instance };
        EntityWrapper NewEntity(Vector3 position)
        {
            EntityWrapper entity = system.NewEntityWrapper()!;
            entity.Id = Guid.NewGuid();
            entity.Position = position;
            // Both entities go into the id map, so the owner id given to ApplyKnockback names an
            // entity the system knows.
            system.EntityIdMap[entity.Id] = entity;
            return entity;
        }

        EntityWrapper stunner = NewEntity(new Vector3(64, 0, 0));
        EntityWrapper entity = NewEntity(Vector3.Zero);
        var venus = new ServerMagusVenusController();
        entity.SetFlag(Component.SYSTEM_COMPONENT_STUN | Component.Health | Component.Controller);
        entity.Health = entity.MaxHealth = 100;
        // The frame delta matches the 0.05 s steps used below.
        entity.Fdt = 0.05f;
        entity.Stats = new EntityStats();
        entity.Stats.SetBaseStats(new Dictionary<string, float>());
        entity.Controller = venus;
        venus.AttachEntity(entity, new Parameters(new Dictionary<string, string>()));
        venus.EntityInitialize();
        venus.Update(Step(0.02));

        // a frontal hit (the entity faces right, the hit pushes it left), as a spell deals it
        Vector3 PushAfterHitBy(EntityWrapper? owner)
        {
            var hit = new HitInfo { Damage = new DamageTypesArray(5, 0, 0, 0, 0, 0, 0, 0, 0), StunPower = 1, Knockback = 1, KnockbackDirection = -Vector3.UnitX };
            SharedCombatHandler.ApplyDamage(entity, hit, owner!, null, null, DamageSourceType.Impact, null);
            SharedCombatHandler.ApplyKnockback(entity, hit, owner?.Id);
            // Four 0.05 s updates, 0.2 s in all, run before the state and the push are read.
            for (int i = 0; i < 4; i++)
            {
                venus.Update(Step(0.05));
            }

            Assert.Equal("stunned", venus.BehaviorMachine.StateMachine.CurrentState!.Name);
            return entity.KnockbackVelocity;
        }

        // The hitter is at (64, 0, 0) and the entity at the origin, so the push equals that
        // offset: towards the hitter, against the hit's own leftward direction. With no owner, the
        // push is three units along the hit's direction.
        Assert.Equal(new Vector3(64, 0, 0), PushAfterHitBy(stunner));
        Assert.Equal(-3 * Vector3.UnitX, PushAfterHitBy(null));
    }
}
