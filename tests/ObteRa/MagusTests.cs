using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using ObteRa.Entities.ControllerSets.Fallen.SkeletonArcher;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Models.Stats;

namespace Tests.ObteRa;

public class MagusTests
{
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
        mars.AttachEntity(entity, new Parameters(new Dictionary<string, string> { ["is_facing_knockback_direction_angle_threshold_deg"] = "45" }));
        mars.EntityInitialize();
        mars.Update(Step(0.02));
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

        mars.OnDamaged(Hit(-Vector3.UnitX));
        mars.Update(Step(0.02));
        Assert.Equal("stunned", Now());
    }
}
