/*
 * Checks combat rules on EntityStats and ToolDamageHelper using hand-built stats and damage
 * arrays. The tests cover how armor and resistances cut damage, the one-point damage floor, the
 * axe requirement for damaging a tree, and projectile mask flags. Each test sets base stats, runs
 * one calculation and reads the numbers back.
 */
using Shared.Combat;
using Shared.Combat.Projectiles;
using Shared.Helpers;
using Shared.Models.Items;
using Shared.Models.Stats;

namespace Tests.Shared;

[Collection(SharedDataCollection.Name)]
public class CombatRulesTests(SharedDataFixture _)
{
    [Fact]
    public void ArmorIsSplitOverThePhysicalTypesHitThenPercentResistsApply()
    {
        var stats = new EntityStats();
        stats.SetBaseStats(new Dictionary<string, float> { [StatId.Armor] = 8, [StatId.SlashingResistance] = 0.25f });
        var damage = new DamageTypesArray(slashing: 20, piercing: 4, pyro: 10);
        var resisted = new DamageTypesArray();

        // Changes damage in place and writes what the resistance removed into resisted.
        stats.DoResistCalculations_Destructive(damage, resisted, armorPiercing: 0);

        // Armor 8 takes 8 * 0.5 / 2 = 2 off each physical type hit; then a quarter of the 18
        // slashing left is resisted. Pyro meets no magic resistance.
        Assert.Equal(13.5f, damage[DamageTypes.Slashing]);
        // Piercing 4 loses the same 2 to armor and leaves 2; only slashing has a percent resist
        // here.
        Assert.Equal(2f, damage[DamageTypes.Piercing]);
        Assert.Equal(10f, damage[DamageTypes.Pyro]);
        // Only the percent resist is recorded, 18 * 0.25 = 4.5, not the 2 that armor took.
        Assert.Equal(4.5f, resisted[DamageTypes.Slashing]);
    }

    [Fact]
    public void DamageEveryResistSwallowsStillDealsOnePoint()
    {
        var stats = new EntityStats();
        stats.SetBaseStats(new Dictionary<string, float> { [StatId.Armor] = 100 });
        var damage = new DamageTypesArray(bludgeoning: 3);

        // Armor 100 would remove all 3 bludgeoning damage, yet the total is floored at 1 and that
        // point stays on the type that was hit.
        stats.DoResistCalculations_Destructive(damage, new DamageTypesArray(), armorPiercing: 0);

        Assert.Equal(1f, damage.GetTotalDamage());
        Assert.Equal(1f, damage[DamageTypes.Bludgeoning]);
    }

    [Fact]
    public void ATreeSwungAtWithoutTheAxeTakesNothingAndWithItTheAxesPowerForTheSkill()
    {
        var stats = new EntityStats();
        stats.SetBaseStats(new Dictionary<string, float> { [StatId.AxePower] = 10, ["AttackSpeed"] = 1 });
        // Local helper that swings a 12-damage hit at a resource with the given held item, asserts
        // the expected outcome and returns the hit so its changed damage can be read.
        DamageResult Swing(ItemInstanceModel? held, ToolDamageResult.ToolDamageOutcome outcome)
        {
            // The source and attack type of a player's swing, a cone attack.
            var hit = new DamageResult
            {
                TotalDamageTaken = 12,
                DamageInfo = new DamageInfo(default, DamageSourceType.DamagingArea, null!, new HitInfo(), null!, null, null, AttackType.Melee),
            };
            // As the tree's controller asks (ClientToolDamageHelper.HandleTreeToolDamage).
            Assert.Equal(outcome, ToolDamageHelper.HandleResourceDamage(EquipmentType.Axe, null, null, stats, [held!],
                hit, true, true, 1f).Outcome);
            return hit;
        }

        // With nothing held, the hit's damage is set to 0.
        Assert.Equal(0, Swing(null, ToolDamageResult.ToolDamageOutcome.NotHoldingTool).TotalDamageTaken);
        // The axe's power for the bare hand's swing time (0.6).
        var axe = new ItemInstanceModel("axe:flint") { Id = Guid.NewGuid() };
        // AxePower 10 scaled by 0.6 gives 6.
        Assert.Equal(6, Swing(axe, ToolDamageResult.ToolDamageOutcome.Success).TotalDamageTaken, 0.001f);
    }

    [Fact]
    public void AProjectileWhoseSoundIsTakenOffStillMoves()
    {
        // Movable must be made up of flags that are still set once AudioEvent is removed.
        var mask = ProjectileMask.Position | ProjectileMask.Velocity | ProjectileMask.AudioEvent;

        mask.RemoveFlag(ProjectileMask.AudioEvent);

        Assert.True(mask.HasFlags(ProjectileMask.Movable));
        Assert.False(mask.HasFlags(ProjectileMask.AudioEvent));
    }
}
